/*
 * A floating weapon-upgrade pickup that drifts toward the player and expires with a flashing
 * behaviour. When a player ship touches it, it raises the level of each primary weapon, shows the
 * resulting level as floating text and removes itself. A HUD overlay sprite is drawn on top with
 * the same transparency as the main sprite.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class PickupWeaponUpgrade : Entity
    {

        Sprite overlaySprite;

        SoundEffect pickupSound;

        public PickupWeaponUpgrade(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/upgrade"), 1));
            spriteList.First().setColor(new Color(1, 1, 1, 0.8f));
            entityType = EntityType.Pickup;

            overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/upgrade_hud"), 1);
            overlaySprite.setSpriteOrigin(new Vector2(50, 140));

            pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");
            // Random spin in [-6, 6), pushed away from zero to a magnitude of at least 2 so the
            // pickup visibly rotates. For example, NextDouble 0.6 gives 1.2, which becomes 2.
            spin = (float)(manager.getRandom().NextDouble() - 0.5f) * 12;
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
            mass = 1;

            friction = 0.05f;

            aiPackages.Add(new AIPickupDriftToPlayer(this));

            behaviours.Add(new BehaviourExpiresFlashing(this, 8, 3));

        }


        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            if (e.getEntityType() == EntityType.PlayerShip)
            {



                pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0.0f, 0.0f);

                String actualMessage;
                BasePlayerShip player = (BasePlayerShip)e;
                // Each primary weapon is advanced, but only weapon 0's level drives the message
                // and the energy bonus.
                for (int i = 0; i < player.getPrimaryWeaponCount(); i++)
                {
                    player.getPrimaryWeapon(i).advanceWeaponLevel();
                }



                // Level 20 is the top fixed row in the WeaponDualShot table; reaching it also adds
                // 30 energy. Below that, the text shows (level - 10) * 10 percent, e.g. level 14
                // reads 40% and level 10 reads 0%.
                if (player.getPrimaryWeapon(0).getWeaponLevel() == 20)
                {
                    player.modEnergy(30);
                    actualMessage = "WEAPON LEVEL: MAXIMUM";
                }
                else
                {
                    actualMessage = "WEAPON LEVEL: " + ((player.getPrimaryWeapon(0).getWeaponLevel() - 10) * 10).ToString() + "%";
                }

                FXPoints point = new FXPoints(manager, new ParameterSet("points", actualMessage));
                manager.spawnEntity(point, position);

                // Marked for removal after the text has been spawned at the pickup's position.
                shouldGarbage();
            }

            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            if (shouldDraw)
            {
                // Copies the main sprite's alpha onto the overlay, so the overlay fades and
                // flashes along with it.
                overlaySprite.setColor(new Color(Color.White, spriteList[0].getColor().A));
                overlaySprite.draw(spriteBatch, position);
            }
        }


    }


}
