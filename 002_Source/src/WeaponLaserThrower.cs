/*
 * Fires laser bolts and sets their statistics from the weapon level. fire creates one bolt along
 * the owner's firing direction, adds part of the owner's velocity to it, tints enemy bolts and
 * spawns it at the weapon's spawn point. setWeaponLevel picks one row of fixed statistics for the
 * level and then scales it for dark matter mode and for enemy owners, with a floor on reload time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// A fast, short-lived stream of laser bolts.
    /// </summary>
    class WeaponLaserThrower : BaseWeapon
    {
        public WeaponLaserThrower(Entity entity)
            : base(entity)
        {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/laserthrower"), 1);
        }

        public override void fire()
        {
            // With no firing direction nothing is fired, and base.fire is skipped as well.
            if (entity.getFiringDirection() == Vector2.Zero)
                return;

            if (entity.getEntityType() == EntityType.PlayerShip)
            {
                try
                {
                    // The sound is only for the player's ship; any exception from playing it is
                    // swallowed so firing goes on.
                    seShoot.Play(entity.getManager().parameters.gameOptions.effectsVolume, 0, 0);
                }
                catch (Exception) { }
            }

            try
            {
                SimpleBullet bolt = new SimpleBullet(entity.getManager(), isPlayer, entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/laserbolt"),
                    getSpawnFacing(), weaponStatistics.bulletSpeed, weaponStatistics.bulletLife, weaponStatistics.bulletDamage);

                bolt.setRotation(entity.getFiringDirection());
                // A fifth of the owner's velocity is added, so bolts fired while moving keep pace
                // with the ship.
                bolt.setVelocity(bolt.getVelocity() + entity.getVelocity() * 0.2f);

                if (!isPlayer)
                {
                    // Enemy bolts are tinted green and given a danger ranking of 1.
                    bolt.getSpriteAt(0).setColor(new Color(0.2f, 1.0f, 0.3f));
                    bolt.setDangerRanking(1);
                }

                entity.getManager().spawnEntity(bolt, getSpawnPosition());
            }
            catch (ArgumentException)
            {
                // Unable to create, not enough available slots
            }

            // Runs even when spawning failed, because the ArgumentException is caught above.
            base.fire();
        }

        public override void setWeaponLevel(int value)
        {
            // The switch below assigns weaponStatistics in every case, so its values win over
            // anything set before it.
            base.setWeaponLevel(value);

            switch (value)
            {
                case 1:
                    // Levels 1 to 9 share the first four values and differ only in the last one,
                    // which rises from 7 to 17.
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 7);
                    break;
                case 2:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 7);
                    break;
                case 3:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 8);
                    break;
                case 4:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 11);
                    break;
                case 5:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 13);
                    break;
                case 6:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 13);
                    break;
                case 7:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 14);
                    break;
                case 8:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 14);
                    break;
                case 9:
                    weaponStatistics = new WeaponStatistics(0.10f, 1, 1600, 0.40f, 17);
                    break;
                case 10:
                    // From level 10 the first three values change to 0.08, 1800 and 0.45, and the
                    // last one rises from 24 to 107 at level 20.
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 24);
                    break;
                case 11:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 27);
                    break;
                case 12:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 36);
                    break;
                case 13:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 40);
                    break;
                case 14:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 52);
                    break;
                case 15:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 60);
                    break;
                case 16:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 70);
                    break;
                case 17:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 70);
                    break;
                case 18:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 91);
                    break;
                case 19:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 107);
                    break;
                case 20:
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 107);
                    break;
                default:
                    // Any level outside 1 to 20, including 0 or a negative value, gets the level
                    // 10 statistics.
                    weaponStatistics = new WeaponStatistics(0.08f, 1, 1800, 0.45f, 24);
                    break;
            }

            //adjust for darkmatter
            if (inDarkMatterMode)
            {
                // Dark matter trades damage for rate: reload time drops to 60 percent and damage
                // to 90 percent.
                weaponStatistics.reloadTime *= 0.6f;
                weaponStatistics.bulletDamage *= 0.9f;
            }

            //adjust for enemy
            if (!isPlayer)
            {
                // Enemy bolts fly at 80 percent of the speed a player's bolts would have.
                weaponStatistics.bulletSpeed *= 0.8f;
            }

            if (weaponStatistics.reloadTime < 0.04f)
            {
                // The floor is applied after every scaling step, so a reload time of 0.05 scaled
                // to 0.03 is raised back to 0.04.
                weaponStatistics.reloadTime = 0.04f;
            }
        }
    }
}
