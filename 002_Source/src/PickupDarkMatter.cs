/*
 * Defines a collectible that spins, moves under AIPickupDriftToPlayer and expires through
 * BehaviourExpiresFlashing. When it touches a player ship, it plays a sound, starts that ship's
 * dark matter mode for 11.5 seconds and marks itself for removal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class PickupDarkMatter : Entity
    {
        private Sprite overlaySprite;
        private SoundEffect pickupSound;

        public PickupDarkMatter(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            spriteList.Add(new Sprite(
                    manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/darkmatter"),
                    1));
            spriteList[0].setColor(new Color(1, 1, 1, 0.75f));

            this.entityType = EntityType.Pickup;
            overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/darkmatter_hud"), 1);
            overlaySprite.setSpriteOrigin(new Vector2(50, 140));

            pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");

            // Spin starts in (-10, 10), and any magnitude under 3 is pushed out to ±3. A draw of
            // 0.55 gives 1, which then becomes 3, and exactly 0 becomes 3.
            spin = (float)(manager.getRandom().NextDouble() - 0.5) * 20;

            if (Math.Abs(spin) < 3)
            {
                if (spin < 0)
                    spin = -3;
                else
                    spin = 3;
            }

            this.boundingRadius = 20f;
            this.mass = 1;
            this.friction = 0.05f;

            aiPackages.Add(new AIPickupDriftToPlayer(this));
            behaviours.Add(new BehaviourExpiresFlashing(this, 8, 3));
        }

        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
                // The cast assumes every entity of type PlayerShip is a BasePlayerShip.
                BasePlayerShip ship = (BasePlayerShip)e;
                ship.startDarkMatterMode(11.5d);
                this.shouldGarbage();
            }
            // The base collision handling runs for every entity, whether or not the pickup was
            // collected.
            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            if (shouldDraw)
            {
                // The overlay copies the main sprite's alpha on each draw, so it fades along with
                // it, and it is drawn only while shouldDraw is set.
                overlaySprite.setColor(new Color(Color.White, spriteList[0].getColor().A));
                overlaySprite.draw(spriteBatch, position);
            }
        }

    }
}
