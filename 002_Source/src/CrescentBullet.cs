/*
 * Defines a bullet, fired by the player or an enemy, that grows in scale and collision radius the
 * longer it flies. The constructor picks the sprite, sets mass and damage, and aims the velocity
 * along the facing vector; for enemy bullets only, it then scales that speed by difficulty. Each
 * update grows the bullet before the base update runs. collideWith damages the opposing side and
 * garbages the bullet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Ikaroids;

namespace Ikaroids
{
    /// <summary>
    /// A weird half-circle bullet that extends as it flies away
    /// </summary>
    class CrescentBullet : BaseBullet
    {
        public CrescentBullet(EntityManager manager, bool isPlayer, Vector2 facing,
            float initialVelocity, float life, float damage)
            : base(manager, isPlayer, life, 0.30f)
        {
            Sprite newSprite;
            if (isPlayer)
            {
                newSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/bullets/crescent"), 1, 0.3f);
            }
            else
            {
                newSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/bullets/crescent"), 1, 0.4f);
            }
            spriteList.Add(newSprite);

            scale = 1.0f;
            mass = 2;
            this.damage = damage;

            // The starting radius is half the sprite width; update then widens it over time.
            boundingRadius = spriteList[0].getWidth() * 0.5f;
            facingVector = facing;
            velocity = facing * initialVelocity;
            //Adjust their speed depending on the difficulty
            if (!isPlayer)
            {
                // With an initial velocity of 400, an enemy bullet moves at 300 on Easy, 400 on
                // Medium and 460 on Hard.
                switch (manager.parameters.persistent.difficulty)
                {
                    case GameDifficulty.Easy:  velocity *= 0.75f; break;
                    case GameDifficulty.Medium: break;
                    case GameDifficulty.Hard:  velocity *= 1.15f; break;
                }
            }
        }

        public override void update(GameTime gameTime)
        {
            // Per second the bullet gains 4 in scale and 120 in radius, so after 0.5 s the scale
            // is 3.0 and the radius is 60 larger than at launch.
            scale += 4 * (float)gameTime.ElapsedGameTime.TotalSeconds;
            boundingRadius += 120 * (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.update(gameTime);
        }

        public override void collideWith(Entity target, Sprite ownerSprite, Sprite targetSprite)
        {
            if (entityType == EntityType.PlayerBullet)
            {
                if (target.getEntityType() == EntityType.EnemyShip)
                {
                    target.doDamage(damage, targetSprite, DamageType.Basic);
                    shouldGarbage();
                }
                else if (target.getEntityType() == EntityType.Asteroid)
                {
                    target.doDamage(damage, targetSprite, DamageType.Basic);
                    shouldGarbage();
                }
            }
            // Enemy bullets that hit an asteroid vanish without damaging it, while player bullets
            // damage asteroids.
            if (entityType == EntityType.EnemyBullet)
            {
                if (target.getEntityType() == EntityType.PlayerShip)
                {
                    target.doDamage(damage, targetSprite, DamageType.Basic);
                    shouldGarbage();
                }
                else if (target.getEntityType() == EntityType.Asteroid)
                {
                    shouldGarbage();
                }
            }
            base.collideWith(target, ownerSprite, targetSprite);
        }
    }
}
