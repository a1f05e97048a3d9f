using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// A shockwave that passes through objects
    /// </summary>
    class FXShockwave : Entity
    {
        private float startingLife, strength, radius;
        private float maxScale = 1f;
        private BehaviourExpires expiresPackage;
        private Entity ignoreEntity;

        /// <summary>
        /// Generates a shockwave
        /// </summary>
        /// <param name="manager">Current entity manager</param>
        /// <param name="initParams">
        /// life: amount of time the shockwave lives (default 1s),
        /// strength: strength of the shockwave (default 5,000,000),
        /// scale: the scale of the shockwave (default 3),
        /// ignoreEntity: optional entity to ignore,
        /// sprite: path for the sprite (default "gfx/fx/shockwave")
        /// radius: the range of the shockwave at its highest (default 800)
        /// </param>
        public FXShockwave(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            // When initParams is null, the same defaults are used as when individual keys are
            // absent.
            if (initParams != null)
            {
                this.startingLife = initParams.isParameterSet("life") ? initParams.getParameterAsFloat("life") : 1f;
                this.strength = initParams.isParameterSet("strength") ? initParams.getParameterAsFloat("strength") : 5.0E+6f;
                this.maxScale = initParams.isParameterSet("scale") ? initParams.getParameterAsFloat("scale") : 3f;
                this.ignoreEntity = initParams.isParameterSet("ignoreEntity") ? (Entity)initParams.getParameterAsObject("ignoreEntity") : null;

                string texturePath = initParams.isParameterSet("sprite") ? initParams.getParameterAsString("sprite") : "gfx/fx/shockwave";
                this.radius = initParams.isParameterSet("radius") ? initParams.getParameterAsFloat("radius") : 800f;

                this.spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>(texturePath), 1, 0.10f));
            }
            else
            {
                this.startingLife = 1f;
                this.strength = 5.0E+6f;
                this.maxScale = 3f;
                this.ignoreEntity = null;

                this.spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/fx/shockwave"), 1, 0.10f));
                this.radius = 800f;
            }
            
            
            // The shockwave starts almost invisible and grows towards maxScale as its life runs
            // out.
            this.scale = 0.01f;

            // Expiry is driven by this behaviour, which ends the shockwave after startingLife.
            this.expiresPackage = new BehaviourExpires(this, (double)this.startingLife);

            this.behaviours.Add(this.expiresPackage);
        }

        public override void update(GameTime gameTime)
        {
            // A zero life is replaced here so the ratio below never divides by zero.
            // BehaviourExpires has already received the original value.
            if (this.startingLife == 0f)
            {
                this.startingLife = 0.001f;
            }
            // The ratio goes from 1 at spawn to 0 at expiry. For example, with life 1 and 0.25
            // remaining, the scale is 3 × 0.75 = 2.25, alpha is 0.25 and the force is 1.25e6.
            float ratio = (float)expiresPackage.getRemainingLife() / this.startingLife;
            scale = maxScale * (1f - ratio);

            // Alpha follows the ratio, so the ring fades as it expands.
            spriteList[0].setColor(new Color(1f, 1f, 1f, ratio));
            
            // The force weakens with the ratio while the radius stays fixed. Only player ships,
            // enemy ships, enemy bullets, asteroids and particles are pushed. ignoreEntity is
            // passed on to each call.
            this.manager.applyLinearForce(this.position, this.radius, ratio * this.strength, EntityType.PlayerShip, this.ignoreEntity);
            this.manager.applyLinearForce(this.position, this.radius, ratio * this.strength, EntityType.EnemyShip, this.ignoreEntity);
            this.manager.applyLinearForce(this.position, this.radius, ratio * this.strength, EntityType.EnemyBullet, this.ignoreEntity);
            this.manager.applyLinearForce(this.position, this.radius, ratio * this.strength, EntityType.Asteroid, this.ignoreEntity);
            this.manager.getWorld().getParticleManager().applyLinearForce(this.position, this.radius, ratio * this.strength);

            //exit condition inside behaviour class, run the base
            base.update(gameTime);
        }
    }
}
