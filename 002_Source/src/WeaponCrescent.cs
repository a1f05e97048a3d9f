/*
 * Fires one crescent bullet along the owner's firing direction and tunes the weapon's statistics
 * by level. fire returns early on a zero firing direction and plays the shot sound only for player
 * ships. It builds the bullet, recolours and ranks it for enemies, spawns it and then calls base
 * fire. setWeaponLevel picks a preset or formula, then applies dark matter, enemy and
 * minimum-reload adjustments in that order.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    /// <summary>
    /// Crescent moon blaster.
    /// </summary>
    class WeaponCrescent : BaseWeapon
    {

        public WeaponCrescent(Entity entity)
            : base(entity)
        {
            icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/crescent"), 1);
        }

        public override void fire()
        {
            //if we aren't pointing anywhere, don't create a bullet
            if (entity.getFiringDirection() == Vector2.Zero)
                return;

						
			if (entity.getEntityType() == EntityType.PlayerShip)
			{
				try
				{
					seShoot.Play(entity.getManager().parameters.gameOptions.effectsVolume, 0f, 0f);
				}
				catch (Exception)
				{
					//If sound fails smile and nod
				}
			}

			Vector2 playerPosition = this.getSpawnPosition();

            // An ArgumentException from building or spawning the bullet is swallowed, so that shot
            // makes no bullet, but base fire still runs afterwards.
            try
            {
                // The bullet is built with the spawn facing but then rotated to the firing
                // direction. Its velocity gains 20% of the owner's velocity, so an owner moving at
                // (100, 0) adds (20, 0).
                CrescentBullet bullet = new CrescentBullet(entity.getManager(), isPlayer, this.getSpawnFacing(), weaponStatistics.bulletSpeed, weaponStatistics.bulletLife, weaponStatistics.bulletDamage);
                bullet.setRotation(entity.getFiringDirection());
                bullet.setVelocity(bullet.getVelocity() + (entity.getVelocity() * 0.2f));
						
            			
                // isPlayer here is the inherited field, not recomputed from the entity type as in
                // the sound check above.
                if (!isPlayer)
                {
                    bullet.getSpriteAt(0).setColor(new Color(0.2f, 1f, 0.3f));
                    bullet.setDangerRanking(1);
                }

                entity.getManager().spawnEntity(bullet, playerPosition);
            }
            catch (System.ArgumentException)
            {
                //spawnposition wrong, usually crashes on initial game loop on level 1?
            }

            base.fire();
        }

        //Called when this weapon should adjust variables to be useful at the given level
        public override void setWeaponLevel(int value)
        {
            base.setWeaponLevel(value);
            // Levels 1 to 20 use fixed presets. Any other value, including 0 or a negative level,
            // falls to default, whose third argument is 800 + value * 30; for example, level 25
            // gives 1550.
            switch (value)
            {
					case 1:
						weaponStatistics = new WeaponStatistics(0.25f, 1, 800f, 1f, 10f);
						break;
					case 2:
						weaponStatistics = new WeaponStatistics(0.24f, 1, 800f, 1f, 10f);
						break;
					case 3:
						weaponStatistics = new WeaponStatistics(0.23f, 1, 900f, 1.1f, 11f);
						break;
					case 4:
						weaponStatistics = new WeaponStatistics(0.22f, 1, 900f, 1.1f, 11f);
						break;
					case 5:
						weaponStatistics = new WeaponStatistics(0.21f, 1, 900f, 1.1f, 12f);
						break;
					case 6:
						weaponStatistics = new WeaponStatistics(0.2f, 1, 1000f, 1.2f, 12f);
						break;
					case 7:
						weaponStatistics = new WeaponStatistics(0.19f, 1, 1000f, 1.2f, 13f);
						break;
					case 8:
						weaponStatistics = new WeaponStatistics(0.18f, 1, 1000f, 1.2f, 13f);
						break;
					case 9:
						weaponStatistics = new WeaponStatistics(0.17f, 1, 1000f, 1.2f, 15f);
						break;
					case 10:
						weaponStatistics = new WeaponStatistics(0.17f, 1, 1100f, 1f, 35f);
						break;
					case 11:
						weaponStatistics = new WeaponStatistics(0.16f, 1, 1100f, 1, 35f);
						break;
					case 12:
						weaponStatistics = new WeaponStatistics(0.15f, 1, 1100f, 1f, 35f);
						break;
					case 13:
						weaponStatistics = new WeaponStatistics(0.14f, 1, 1200f, 1, 40f);
						break;
					case 14:
						weaponStatistics = new WeaponStatistics(0.13f, 1, 1200f, 1, 40f);
						break;
					case 15:
						weaponStatistics = new WeaponStatistics(0.12f, 1, 1300f, 1, 40f);
						break;
					case 16:
						weaponStatistics = new WeaponStatistics(0.11f, 1, 1300f, 1f, 45f);
						break;
					case 17:
						weaponStatistics = new WeaponStatistics(0.10f, 1, 1300f, 1, 45f);
						break;
					case 18:
						weaponStatistics = new WeaponStatistics(0.09f, 1, 1400f, 1, 45f);
						break;
					case 19:
						weaponStatistics = new WeaponStatistics(0.08f, 1, 1400f, 1, 45f);
						break;
					case 20:
						weaponStatistics = new WeaponStatistics(0.07f, 1, 1500f, 1, 45f);
						break;
					default:
						weaponStatistics = new WeaponStatistics(0.15f, 1, 800 + (value * 30), 0.7f, 20f);
						break;
            }

            // These changes run after the preset, so they modify the chosen level's values. Speed
            // is overwritten to 1600 at every level, and the enemy scaling below still applies on
            // top, giving 1200 for an enemy.
            if (inDarkMatterMode)
            {
                weaponStatistics.reloadTime *= 0.5f;
                //Can't add count so increase the other stuff
                weaponStatistics.bulletSpeed = 1600f;
                weaponStatistics.bulletLife -= 0.1f;
            }

            //adjust for enemy
            if (!isPlayer)
            {
                weaponStatistics.bulletSpeed *= 0.75f;
            }

            //base off of damage per second
            if (weaponStatistics.reloadTime < 0.035f)
            {
                // The floor is applied last, so no level or dark matter combination reloads faster
                // than 0.035. For example, level 20 in dark matter gives 0.07 * 0.5, which stays
                // at 0.035.
                weaponStatistics.reloadTime = 0.035f;
            }
        }
    }
}
