/*
 * Defines a boss saw enemy with no linear or spin friction that bounces off the edges of the
 * manager's absolute boundary. It deals 100 basic damage to any player ship it touches and carries
 * a BehaviourExpires built with the arguments 22 and 2. The destroy override only defers to the
 * base class.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class EnemySawBlade : BaseEnemyShip
    {
        public EnemySawBlade(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
        {
            string path = "gfx/enemies/alien04/boss/saw";

            this.engineForce = 11000;
            // Base values set before scaleForDifficulty, which runs last so that it sees every
            // stat assigned here.
            this.maxHealth = this.health = 40;
            this.friction = 0;
            this.spinFriction = 0;
            this.rotationSpeed = 2;
            this.spin = 5;
            this.mass = 1;
            
            Sprite saw = new Sprite(manager.parameters.game.Content.Load<Texture2D>(path), 1);

            this.spriteList.Add(saw);

            this.behaviours.Add(new BehaviourExpires(this, 22, 2));

            saw.setScale(0.95f);


            // Taken from the sprite width after the 0.95 scale has been applied to the sprite.
            this.boundingRadius = spriteList[0].getWidth()*0.45f;

            scaleForDifficulty();
        }

        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                e.doDamage(100, targetSprite, DamageType.Basic);
            }
            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            TRectangleF boundary = manager.getAbsoluteBoundary();


            // A velocity component is reversed only while the blade touches an edge and still
            // moves outward. For example, at the left edge with vx = -50, vx becomes 50; the next
            // frame vx is positive, so it is not flipped back even if the blade still overlaps the
            // edge.
            if ((this.position.X - this.boundingRadius <= boundary.X && velocity.X < 0) || (this.position.X + this.boundingRadius >= boundary.Right && velocity.X > 0))
            {
                this.setVelocity(new Vector2(-velocity.X, velocity.Y));
            }
            if ((this.position.Y - this.boundingRadius <= boundary.Y && velocity.Y < 0) || (this.position.Y + this.boundingRadius >= boundary.Bottom && velocity.Y > 0))
            {
                this.setVelocity(new Vector2(velocity.X, -velocity.Y));
            }
            base.update(gameTime);
        }

        public override void destroy(DamageType type)
        {
            base.destroy(type);
        }
    }
}
