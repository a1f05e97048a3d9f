/*
 * A weapon that fires one SimpleBullet per call from the inherited spawn point and facing, with
 * its bullet and reload values derived from the weapon level.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class WeaponSimpleBullet : BaseWeapon
    {
        public WeaponSimpleBullet(Entity entity)
            : base(entity)
        {
            icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/singlebullet"), 1);
        }

        public override void fire()
        {
            // The firing direction stays zero until the entity sets a rotation or firing
            // direction, so nothing fires before that.
            if (entity.getFiringDirection() == Vector2.Zero)
            {
                return;
            }

            if (entity.getEntityType() == EntityType.PlayerShip)
            {
                // Only player ships play the sound, and any exception from playback is swallowed
                // so firing goes on.
                try
                {
                    seShoot.Play(entity.getManager().parameters.gameOptions.effectsVolume, 0.0f, 0.0f);
                }
                catch (Exception e) { }
            }

            Vector2 spawnPosition = getSpawnPosition();
            Vector2 spawnFacing = getSpawnFacing();

            // Add a bullet
            try
            {
                SimpleBullet simpleBullet = new SimpleBullet(entity.getManager(), isPlayer, entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/simple"),
                    getSpawnFacing(), weaponStatistics.bulletSpeed, weaponStatistics.bulletLife, weaponStatistics.bulletDamage);

                simpleBullet.setRotation(entity.getFiringDirection());
                // Bullets inherit a fifth of the shooter's velocity: a shooter moving at (100, 0)
                // adds (20, 0).
                simpleBullet.setVelocity(simpleBullet.getVelocity() + (entity.getVelocity() * 0.2f));

                if (!isPlayer)
                {
                    // Enemy bullets get a green tint and danger ranking 1.
                    simpleBullet.getSpriteAt(0).setColor(new Color(0.2f, 1.0f, 0.3f));
                    simpleBullet.setDangerRanking(1);
                }

                entity.getManager().spawnEntity(simpleBullet, spawnPosition);
            }
            catch (ArgumentException e)
            {
                // Unable to create, not enough available slots
            }

            base.fire();
        }


        public override void setWeaponLevel(int value)
        {
            // Level 10 gives 0.5 and 850 for the first and third arguments, and level 20 gives 0.4
            // and 1200. If the first argument sets reloadTime, the 0.15 floor below is only
            // reached above level 45, beyond the 20 that advanceWeaponLevel allows.
            weaponStatistics = new WeaponStatistics(0.6f - (0.01f * value), 1, 500.0f + (35.0f * value), 1.2f, 10.0f);

            if (weaponStatistics.reloadTime < 0.15f)
            {
                weaponStatistics.reloadTime =  0.15f;
            }

            base.setWeaponLevel(value);
        }
        
    }
}
