/*
 * Weapon that fires a row of bullets spread sideways across the firing direction, with the outer
 * bullets set back. setWeaponLevel picks reload, bullet count, speed, life and damage from a
 * per-level table, then adjusts them for dark matter mode and enemy owners and clamps count and
 * reload. fire reads those values for each volley.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class WeaponMultiShot : BaseWeapon
    {
        public WeaponMultiShot(Entity entity)
            : base(entity)
        {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/multishot"), 1);
        }


        public override void fire()
        {
            // With a zero firing direction, fire returns at once: no sound, no bullets, and
            // base.fire is not called.
            if (entity.getFiringDirection() == Vector2.Zero)
                return;

            if (entity.getEntityType() == EntityType.PlayerShip)
            {
                try
                {
                    // Only player ships make the sound; an exception from Play is caught so the
                    // volley still fires.
                    seShoot.Play(entity.getManager().parameters.gameOptions.effectsVolume, 0, 0);
                }
                catch (Exception) { }
            }

            //make the bullets and send them on their way
            Vector2 pos = getSpawnPosition();
            Vector2 face = getSpawnFacing();
            Vector2 rotatedFace = Util.PerpendicularVector(face);
            
            //player faction
            bool isFriendly = entity.getEntityType() == EntityType.PlayerShip;


            Texture2D bulletTexture = entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/firebullet");
            try
            {
                for (int i = 0; i < weaponStatistics.bulletCount; ++i)
                {
                    Vector2 pos2 = new Vector2(pos.X, pos.Y);
                    // exes centres the index on zero: with 3 bullets it is -1, 0, 1, and with 4 it
                    // is -1.5, -0.5, 0.5, 1.5.
                    float exes = i - weaponStatistics.bulletCount * 0.5f + 0.5f;
                    //rotate the bullet a little, forced
                    pos2 += (rotatedFace * exes * 40);
                    // Each bullet moves 40 units sideways per step of exes and 10 units back along
                    // face per step of |exes|. With 3 bullets, the middle one leads and the outer
                    // ones sit 40 out and 10 behind.
                    pos2 += (face * Math.Abs(exes) * -10);
                    SimpleBullet bullet = new SimpleBullet(entity.getManager(), isFriendly, bulletTexture, getSpawnFacing(), weaponStatistics.bulletSpeed, 
                                                        weaponStatistics.bulletLife, weaponStatistics.bulletDamage);
                    bullet.setRotation(entity.getFiringDirection());
                    // Adds a fifth of the shooter's velocity, so bullets carry some of its motion.
                    bullet.setVelocity(bullet.getVelocity() + entity.getVelocity() * 0.2f);
                    if (!isFriendly)
                    {
                        bullet.getSpriteAt(0).setColor(new Color(0.2f, 1.0f, 0.3f));
                        bullet.setDangerRanking((int)ProjectileDangerRanking.LETHAL);
                    }

                    // An ArgumentException anywhere in the loop stops the remaining bullets, but
                    // bullets already spawned stay and base.fire still runs.
                    entity.getManager().spawnEntity(bullet, pos2);
                }
            }
            catch (ArgumentException)
            {

            }

            //do the basic stuffs
            base.fire();
        }

        public override void setWeaponLevel(int value)
        {
            base.setWeaponLevel(value);

            // Arguments are reload time, bullet count, speed, life and damage, in WeaponStatistics
            // constructor order. Levels outside 1 to 20 take the default row, whose speed grows
            // with level; for example, level 25 gives 600 + 750 = 1350.
            switch(value)
            {
                case 1:
                    weaponStatistics = new WeaponStatistics(0.30f, 2, 900, 1.0f, 10);
                    break;
                case 2:
                    weaponStatistics = new WeaponStatistics(0.30f, 2, 900, 1.0f, 10);
                    break;
                case 3:
                    weaponStatistics = new WeaponStatistics(0.29f, 2, 900, 1.0f, 11);
                    break;
                case 4:
                    weaponStatistics = new WeaponStatistics(0.29f, 3, 900, 1.0f, 11);
                    break;
                case 5:
                    weaponStatistics = new WeaponStatistics(0.28f, 3, 900, 1.0f, 12);
                    break;
                case 6:
                    weaponStatistics = new WeaponStatistics(0.28f, 3, 900, 1.0f, 12);
                    break;
                case 7:
                    weaponStatistics = new WeaponStatistics(0.27f, 3, 900, 1.0f, 13);
                    break;
                case 8:
                    weaponStatistics = new WeaponStatistics(0.27f, 3, 900, 1.0f, 13);
                    break;
                case 9:
                    weaponStatistics = new WeaponStatistics(0.27f, 3, 900, 1.0f, 15);
                    break;
                case 10:
                    weaponStatistics = new WeaponStatistics(0.20f, 2, 1200, 1.2f, 30);
                    break;
                case 11:
                    weaponStatistics = new WeaponStatistics(0.18f, 2, 1300, 1.2f, 30);
                    break;
                case 12:
                    weaponStatistics = new WeaponStatistics(0.20f, 3, 1200, 1.1f, 30);
                    break;
                case 13:
                    weaponStatistics = new WeaponStatistics(0.18f, 3, 1300, 1.1f, 30);
                    break;
                case 14:
                    weaponStatistics = new WeaponStatistics(0.16f, 3, 1300, 1.0f, 35);
                    break;
                case 15:
                    weaponStatistics = new WeaponStatistics(0.14f, 3, 1300, 1.0f, 35);
                    break;
                case 16:
                    weaponStatistics = new WeaponStatistics(0.12f, 3, 1400, 1.0f, 35);
                    break;
                case 17:
                    weaponStatistics = new WeaponStatistics(0.16f, 4, 1200, 1.0f, 35);
                    break;
                case 18:
                    weaponStatistics = new WeaponStatistics(0.14f, 4, 1300, 1.0f, 40);
                    break;
                case 19:
                    weaponStatistics = new WeaponStatistics(0.12f, 4, 1300, 1.0f, 40);
                    break;
                case 20:
                    weaponStatistics = new WeaponStatistics(0.12f, 4, 1400, 1.0f, 40);
                    break;
                default:
                    weaponStatistics = new WeaponStatistics(0.15f, 4, 600 + value * 30, 0.8f, 20);
                    break;
            }

            // Dark matter mode cuts reload to 60%, fixes speed at 1500, takes 0.2 off life and
            // adds two bullets, while the cap and floor below still apply. For example, level 17
            // gives 4 + 2 = 6 bullets, capped to 5, and a reload of 0.16 × 0.6 = 0.096, raised to
            // 0.1.
            if (inDarkMatterMode)
            {
                weaponStatistics.reloadTime *= 0.6f;
                weaponStatistics.bulletSpeed = 1500f;
                weaponStatistics.bulletLife -= 0.2f;
                // add 2 due to change in spread
                weaponStatistics.bulletCount += 2;
            }

            // cap at 5
            if (weaponStatistics.bulletCount > 5)
                weaponStatistics.bulletCount = 5;
   
            // slow other the enemy bullets
            if (!isPlayer)
                weaponStatistics.bulletSpeed *= 0.8f;

            // Applied last, so no level or dark matter scaling can push reload below 0.1. The
            // enemy speed cut just above comes after the dark matter override, so a dark matter
            // enemy shoots at 1500 × 0.8 = 1200.
            if (weaponStatistics.reloadTime < 0.1f)
            {
                weaponStatistics.reloadTime = 0.1f;
            }
        }
    }
}
