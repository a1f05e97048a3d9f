/*
 * A life pickup that spins, drifts toward the player through its AI package and flashes before it
 * expires. When it touches a player ship, it plays a sound, adds one life and marks itself for
 * removal. A HUD overlay is drawn over it at the same alpha as the main sprite.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class PickupLife : Entity
    {
        private Sprite overlaySprite;
        private SoundEffect pickupSound;

        public PickupLife(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            // sprites
            spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>
                ("gfx/pickups/life"), 1));
            // The main sprite starts at 80% alpha.
            spriteList[0].setColor(new Color(1f, 1f, 1f, 0.8f));

            entityType = EntityType.Pickup;

            overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>
                ("gfx/pickups/life_hud"), 1);
            // The overlay is drawn at the pickup's position but around its own origin of (50,
            // 140).
            overlaySprite.setSpriteOrigin(new Vector2(50, 140));

            pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");

            // NextDouble lies in [0, 1), so spin starts in [-6, 6). Any magnitude below 2 is
            // pushed out to ±2 by sign, so 0.7 becomes 2, -1.3 becomes -2, and exactly 0 becomes
            // 2.
            spin = (float)(manager.getRandom().NextDouble() - 0.5) * 12;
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
            boundingRadius = 40f;
            mass = 1;
            friction = 0.05f;

            aiPackages.Add(new AIPickupDriftToPlayer(this));

            // add an expiresFlash behaviour
            behaviours.Add(new BehaviourExpiresFlashing(this, 8.0, 3.0));
        }

        /// <summary>
        /// adds a life
        /// </summary>
        /// <param name="e"></param>
        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            // Only a player ship collects the pickup, but base collision handling still runs for
            // every collision.
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
                manager.parameters.lives++;
                shouldGarbage();
            }
            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            if (shouldDraw)
            {
                // The overlay copies whatever alpha the main sprite currently has, so the two stay
                // matched; nothing is drawn while shouldDraw is false.
                overlaySprite.setColor(new Color(Color.White, spriteList[0].getColor().A));
                overlaySprite.draw(spriteBatch, position);
            }
        }
    }
}
