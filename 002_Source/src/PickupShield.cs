/*
 * A pickup that drifts in a random spin until it expires, with an overlay sprite drawn over its
 * icon. When a player ship touches it, through the PlayerShip-against-Pickup check in
 * EntityManager.Update, it plays a sound and either turns on the ship's shield or, if the shield
 * is already on, spawns a shockwave and deals explosion damage to enemy ships and asteroids around
 * it. Either way it marks itself for removal in the manager's garbage pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class PickupShield : Entity
    {
        /// <summary>
        /// Drawn at the pickup's position with the base sprite's alpha, so it fades along with the
        /// icon.
        /// </summary>
        private Sprite overlaySprite;

        private SoundEffect pickupSound;

        public PickupShield(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
        {
            spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/shield"), 1));
            spriteList[0].setColor(new Microsoft.Xna.Framework.Color(1f, 1f, 1f, 0.8f));

            entityType = EntityType.Pickup;

            overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/shield_hud"), 1);
            overlaySprite.setSpriteOrigin(new Vector2(50, 140));

            pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");

            // Spin starts in the range -6 to 6; values closer to zero than 2 are raised to 2 with
            // the same sign, so a draw of 0.55 gives 0.6 and becomes 2.
            spin = ((float)manager.getRandom().NextDouble() - 0.5f) * 12f;

            //we don't want unimpressive spining...
            if (Math.Abs(spin) < 2)
            {
                if (spin < 0)
                {
                    spin = -2;
                }
                else
                {
                    spin = 2;
                }
            }

            scale = 0.75f;
            boundingRadius = 40;
            mass = 1f;
            friction = 0.05f;

            aiPackages.Add(new AIPickupDriftToPlayer(this));
            behaviours.Add(new BehaviourExpiresFlashing(this, 8, 3));
        }

        /// <summary>
        /// Only a player ship triggers the pickup; other contacts go straight to the base handler.
        /// </summary>
        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);

                BasePlayerShip player = (BasePlayerShip)e;
                
                // When the shield is already active, the pickup becomes an explosion of radius 800
                // and strength 1000 against enemy ships and asteroids.
                if (player.isShieldEnabled())
                {
                    getManager().spawnEntity(new FXShockwave(getManager(), new ParameterSet("life", 1f, "strength", 20000000, "scale", 5f, "ignoreEntity", player, "sprite", "gfx/fx/ring", "radius", 1200f)), getPosition());
                    getManager().dealLinearExplosionDamage(getPosition(), 800f, 1000, EntityType.EnemyShip, DamageType.Explosion);
                    getManager().dealLinearExplosionDamage(getPosition(), 800f, 1000, EntityType.Asteroid, DamageType.Explosion);
                }
                else
                {
                    player.enableShield();
                }

                // Removal waits for the manager's garbage pass after collisions.
                shouldGarbage();
            }

            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            if (shouldDraw)
            {
                // Keeps the overlay's alpha equal to the icon's so it follows any fading.
                overlaySprite.setColor(new Microsoft.Xna.Framework.Color(Microsoft.Xna.Framework.Color.White, spriteList[0].getColor().A));

                overlaySprite.draw(spriteBatch, position);
            }
        }
    }
}
