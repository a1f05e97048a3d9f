/*
 * Defines a spinning pickup that, when a player ship touches it, plays a sound, adds an amount to
 * a named counter in the shared game parameters and removes itself. Optional init parameters
 * override the sprite, the counter name (default "pickups") and the amount (default 1). Each
 * update bounces it off the edges of the manager's absolute boundary. Drawing adds a HUD overlay
 * whose alpha follows the main sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class PickupModCounter : Entity
    {
        string counter;
        int modAmount;
        SoundEffect pickupSound;
        Sprite overlaySprite;
        public PickupModCounter(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {


            String spritePath = "gfx/pickups/other/greensphere";
            counter = "pickups";
            modAmount = 1;

            if (initParams != null)
            {
                if (initParams.isParameterSet("sprite"))
                {
                    spritePath = initParams.getParameterAsString("sprite");
                }
                if (initParams.isParameterSet("counter"))
                {
                    counter = initParams.getParameterAsString("counter");
                }
                if (initParams.isParameterSet("modAmount"))
                {
                    modAmount = initParams.getParameterAsInt("modAmount");
                }
            }

            spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>(spritePath), 1));
            spriteList[0].setColor(new Color(1f,1f,1f,0.8f));

            entityType = EntityType.Pickup;
            overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/other/pickup_hud"), 1);
            overlaySprite.setSpriteOrigin(new Vector2(50, 140));

            pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");
            // NextDouble minus 0.5, times 8, gives a spin in [-4, 4). The clamp below pushes any
            // magnitude under 2 out to 2 with the same sign (zero goes to +2), so e.g. 0.7 becomes
            // 2 and -1.2 becomes -2.
            spin = (float)(manager.getRandom().NextDouble() - 0.5) * 8;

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

            scale = 1f;
            boundingRadius = 40;
            mass = 1;
        }

        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
  
                BasePlayerShip p = (BasePlayerShip)e;
                // A counter is created at zero on first use, so the increment below never reads a
                // missing key.
                if (!manager.parameters.counters.ContainsKey(counter))
                {
                    manager.parameters.counters[counter] = 0;
                }

                manager.parameters.counters[counter] = manager.parameters.counters[counter] + modAmount;
                // Marked for garbage after scoring; the base collision handling still runs
                // afterwards.
                shouldGarbage();
            }
            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void update(GameTime gameTime)
        {
            TRectangleF screenBoundary = manager.getAbsoluteBoundary();

            // Velocity flips only when the body's edge has reached a boundary and it is still
            // moving outward, so it is not flipped back while already heading inward.
            if ((position.X - boundingRadius <= screenBoundary.X && velocity.X < 0) || (position.X + boundingRadius >= screenBoundary.Right && velocity.X > 0))
            {
                setVelocity(new Vector2(-velocity.X, velocity.Y));
            }

            if ((position.Y - boundingRadius <= screenBoundary.Y && velocity.Y < 0) || (position.Y + boundingRadius >= screenBoundary.Bottom && velocity.Y > 0))
            {
                setVelocity(new Vector2(velocity.X, -velocity.Y));
            }

            base.update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
            if(shouldDraw)
            {
                // The overlay takes the main sprite's current alpha, so the two fade together.
                overlaySprite.setColor(new Color(Color.White,spriteList[0].getColor().A));
                overlaySprite.draw(spriteBatch, position);
            }
        }
	}
}
