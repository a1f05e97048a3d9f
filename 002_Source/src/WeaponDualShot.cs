/*
 * A primary weapon that fires two parallel SimpleBullets side by side, with stats chosen per
 * weapon level. fire places the pair across the firing direction, adds part of the shooter's
 * velocity and styles enemy shots. setWeaponLevel picks the row for a level, then adjusts it for
 * dark matter mode, enemy owners and a reload floor.
 */
using System;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class WeaponDualShot : BaseWeapon
    {

        public WeaponDualShot(Entity entity)
            : base(entity)
        {
            icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/multishot"),1);
            
        }

        public override void fire()
        {

            // With no firing direction there is no shot, and base.fire is not reached either.
            if (entity.getFiringDirection() == Vector2.Zero) return;

            if (entity.getEntityType() == EntityType.PlayerShip)
            {
                try
                {
                    // The shot sound plays only for player ships; a playback failure is ignored
                    // and firing continues.
                    seShoot.Play(entity.getManager().parameters.gameOptions.effectsVolume, 0.0f, 0.0f);
                }
                catch (Exception E)
                {

                }
            }

            bool isPlayer = entity.getEntityType() == EntityType.PlayerShip;

            Vector2 bulletPosition = getSpawnPosition();

            Vector2 normalVector = getSpawnFacing();

            Vector2 crossVector = Util.PerpendicularVector(normalVector);

            try
            {
                for (int i = 0; i < 2; i++)
                {
                    Vector2 spawnPos = new Vector2(bulletPosition.X, bulletPosition.Y);

                    // Spreads the bullets symmetrically about the spawn point along the
                    // perpendicular. With bulletCount 2, i = 0 gives -0.5 and i = 1 gives 0.5, so
                    // the bullets sit 20 units either side.
                    float posModifier = (float)i - (float)weaponStatistics.bulletCount * 0.5f + 0.5f;

                    spawnPos += crossVector * posModifier * 40;


                    SimpleBullet newBullet = new SimpleBullet(entity.getManager(),
                        isPlayer, entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/simple"),
                        getSpawnFacing(), weaponStatistics.bulletSpeed, weaponStatistics.bulletLife, weaponStatistics.bulletDamage);



                    newBullet.setRotation(entity.getFiringDirection());
                    // Adds 20% of the shooter's velocity, so shots keep some of its motion.
                    newBullet.setVelocity((newBullet.getVelocity() + entity.getVelocity() * 0.2f));

                    // Enemy shots are tinted green and given danger ranking 1.
                    if (!isPlayer)
                    {
                        newBullet.getSpriteAt(0).setColor(new Color(0.2f, 1, 0.3f));
                        newBullet.setDangerRanking(1);
                    }


                    entity.getManager().spawnEntity(newBullet, spawnPos);
                }

            }
            catch (ArgumentException E) { }
          
            // If an ArgumentException cuts the loop short, the remaining bullets are skipped but
            // base.fire still runs.
            base.fire();
        }

        public override void setWeaponLevel(int value)
        {
            base.setWeaponLevel(value);

            // Levels 1 to 20 have fixed rows, which change more sharply at level 10; level 20 is
            // the one PickupWeaponUpgrade treats as maximum. Any other value uses the default row,
            // whose third argument is 800 + value * 40, e.g. 800 for level 0.
            switch (value)
            {
              
                case 1: weaponStatistics = new WeaponStatistics(0.25f, 2, 900, 1, 10); break;
                case 2: weaponStatistics = new WeaponStatistics(0.24f, 2, 900, 1, 10); break;
                case 3: weaponStatistics = new WeaponStatistics(0.23f, 2, 900, 1, 11); break;
                case 4: weaponStatistics = new WeaponStatistics(0.22f, 2, 900, 1, 11); break;
                case 5: weaponStatistics = new WeaponStatistics(0.21f, 2, 900, 1, 12); break;
                case 6: weaponStatistics = new WeaponStatistics(0.20f, 2, 900, 1, 12); break;
                case 7: weaponStatistics = new WeaponStatistics(0.19f, 2, 900, 1, 13); break;
                case 8: weaponStatistics = new WeaponStatistics(0.18f, 2, 900, 1, 13); break;
                case 9: weaponStatistics = new WeaponStatistics(0.17f, 2, 900, 1, 15); break;
                case 10: weaponStatistics = new WeaponStatistics(0.20f, 2, 1200, 1.2f, 25); break;
                case 11: weaponStatistics = new WeaponStatistics(0.18f, 2, 1200, 1.2f, 25); break;
                case 12: weaponStatistics = new WeaponStatistics(0.17f, 2, 1200, 1.2f, 25); break;
                case 13: weaponStatistics = new WeaponStatistics(0.16f, 2 , 1200, 1.2f, 25); break;
                case 14: weaponStatistics = new WeaponStatistics(0.15f, 2, 1300, 1.1f, 30); break;
                case 15: weaponStatistics = new WeaponStatistics(0.13f, 2, 1300, 1.1f, 30); break;
                case 16: weaponStatistics = new WeaponStatistics(0.115f,2, 1300, 1.1f, 30); break;
                case 17: weaponStatistics = new WeaponStatistics(0.105f,2, 1300, 1.1f, 35); break;
                case 18: weaponStatistics = new WeaponStatistics(0.095f,2, 1400, 1.1f, 35); break;
                case 19: weaponStatistics = new WeaponStatistics(0.085f,2, 1400, 1.1f, 35); break;
                case 20: weaponStatistics = new WeaponStatistics(0.075f,2, 1500, 1.1f, 40); break;
                default: weaponStatistics = new WeaponStatistics(0.15f, 2, 800 + value * 40, 0.7f, 20); break;
            }

            // Dark matter mode shortens reload to 55%, cuts damage by 10%, fixes bullet speed at
            // 1600 and shortens life by 0.22.
            if (inDarkMatterMode)
            {
                weaponStatistics.reloadTime *= 0.55f;
                weaponStatistics.bulletDamage *= 0.90f;
                weaponStatistics.bulletSpeed = 1600;
                weaponStatistics.bulletLife -= 0.22f;

            }
            // Enemy-owned weapons fire 20% slower bullets. This runs after the dark matter
            // override, so an enemy in that mode fires at 1280.
            if (!isPlayer)
            {
                weaponStatistics.bulletSpeed *= 0.8f;
            }
            // Reload time is clamped to at least 0.04 after all the adjustments above.
            if (weaponStatistics.reloadTime < 0.04f) weaponStatistics.reloadTime = 0.04f;
        }
    }
}
