/*
 * Points pickup that spins, drifts toward a player through its AI package, and flashes and expires
 * through its behaviour. When it touches a player ship it plays a sound, counts the pickup, adds
 * its scoreRanking to the score and marks itself for removal. Its HUD overlay is drawn over it
 * with the main sprite's alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class PickupPoints : Entity
    {
        Sprite overlaySprite;

        SoundEffect pickupSound;

        /// <param name="initParams">Should have a points parameter in it!</param>
        public PickupPoints(EntityManager manager, ParameterSet initParams)
            : base (manager, initParams)
        {
            // A null initParams or a missing "points" parameter gives the default of 1000 points.
            if (initParams != null && initParams.isParameterSet("points"))
            {
                this.scoreRanking = initParams.getParameterAsInt("points");
            }
            else
            {
                this.scoreRanking = 1000;
            }

            this.spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/points"), 1));
            this.spriteList[0].setColor(new Color(1f, 1f, 1f, 0.75f));

            this.entityType = EntityType.Pickup;

            this.overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/points_hud"), 1);
            this.overlaySprite.setSpriteOrigin(new Vector2(50f, 140f));

            this.pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");


            // NextDouble in [0,1) gives a spin in [-10,10); the check below pushes small
            // magnitudes out to 3. For example, 0.55 gives 1, which is raised to 3, and 0.45 gives
            // -1, which is lowered to -3.
            spin = (float)(manager.getRandom().NextDouble() - 0.5) * 20;

            if (Math.Abs(spin) < 3)
            {
                if (spin < 0)
                    spin = -3;
                else
                    spin = 3;
            }

            this.boundingRadius = 20.0f;
            this.mass = 1;
            friction = 0.05f;

            //add the drift AI package
            aiPackages.Add(new AIPickupDriftToPlayer(this));

            //make this entity flash and expire
            behaviours.Add(new BehaviourExpiresFlashing(this, 8, 3));
            
        }


        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {

            // Only player ships collect it; base.collideWith still runs for every entity type.
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                this.pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
                this.manager.parameters.advanceScorePickups();
                this.manager.parameters.advanceScore(this.scoreRanking);
                this.shouldGarbage();
            }

            base.collideWith(e, ownerSprite, targetSprite);
        }



        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            if (this.shouldDraw)
            {
                // Copies the main sprite's alpha, which is 0.75 at creation, so the overlay always
                // matches whatever alpha the main sprite carries.
                this.overlaySprite.setColor(new Color(Color.White, this.spriteList[0].getColor().A));
                this.overlaySprite.draw(spriteBatch, this.position);
            }
        }



        //end points class
    }
}
