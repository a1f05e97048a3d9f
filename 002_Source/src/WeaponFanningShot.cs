/*
 * Fires a fan of simple bullets spread evenly around the owner's facing and tunes statistics by
 * level. fire skips a zero firing direction and plays the shot sound only for player ships. It
 * then spawns bulletCount bullets 0.18 radians apart, centred on the spawn facing, each adding a
 * fifth of the owner's velocity and taking enemy colouring when not fired by a player.
 * setWeaponLevel picks a preset or formula, applies dark matter changes, caps the count at five,
 * scales enemy speed and floors the reload at 0.1.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    /// <summary>
    /// Creates bullets with a fanned spread.
    /// </summary>
    class WeaponFanningShot : BaseWeapon
    {
        public WeaponFanningShot(Entity entity)
            : base(entity)
        {
            icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/fan_shot"), 1);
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
            Vector2 spawnFacing = this.getSpawnFacing();

            // This local, taken from the owner's entity type, shadows the inherited isPlayer
            // member for the rest of fire.
            bool isPlayer = entity.getEntityType() == EntityType.PlayerShip;

            Texture2D texture = entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/simple");

            float fanningSpread = 0.18f;//in radians!

            float baseFortyFiveStart = Util.Vector2ToRotation(spawnFacing);

            // Subtracting half the total spread centres the fan on the facing. For three bullets
            // the start is facing - 0.18, giving angles of facing - 0.18, facing and facing +
            // 0.18.
            float trueFortyFiveStart = baseFortyFiveStart - ((weaponStatistics.bulletCount - 1) * 0.5f * fanningSpread);

            // One ArgumentException aborts the rest of the fan: bullets already spawned stay,
            // later ones are skipped, and base fire still runs.
            try
            {
                //spawn our bullet!
                for (int i = 0; i < weaponStatistics.bulletCount; i++)
                {
                    Vector2 direction = Util.RotationToVector2(trueFortyFiveStart + (fanningSpread * i));

                    SimpleBullet bullet = new SimpleBullet(entity.getManager(), isPlayer, texture, direction, weaponStatistics.bulletSpeed, weaponStatistics.bulletLife, weaponStatistics.bulletDamage);
                    // Each bullet's rotation follows its own fan direction, not the owner's firing
                    // direction.
                    bullet.setRotation(direction);
                    bullet.setVelocity(bullet.getVelocity() + (entity.getVelocity() * 0.2f));
						
								
			            if (!isPlayer)
                    {
                        bullet.getSpriteAt(0).setColor(new Color(0.2f, 1f, 0.3f));
                        bullet.setDangerRanking(1);
                    }

                    entity.getManager().spawnEntity(bullet, playerPosition);
                }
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
            // Levels 1 to 20 use presets whose second argument steps from 3 to 4 at level 15 and
            // to 5 at level 20. Any other value falls to default with 4 and a third argument of
            // 800 + value * 30.
            switch (value)
            {
					case 1:
						weaponStatistics = new WeaponStatistics(0.30f, 3, 600f, 0.8f, 10f);
						break;
					case 2:
						weaponStatistics = new WeaponStatistics(0.30f, 3, 700f, 0.8f, 10f);
						break;
					case 3:
						weaponStatistics = new WeaponStatistics(0.29f, 3, 700f, 0.8f, 11f);
						break;
					case 4:
						weaponStatistics = new WeaponStatistics(0.29f, 3, 800f, 0.8f, 11f);
						break;
					case 5:
						weaponStatistics = new WeaponStatistics(0.28f, 3, 600f, 0.8f, 12f);
						break;
					case 6:
						weaponStatistics = new WeaponStatistics(0.28f, 3, 700f, 0.8f, 12f);
						break;
					case 7:
						weaponStatistics = new WeaponStatistics(0.27f, 3, 700f, 0.8f, 13f);
						break;
					case 8:
						weaponStatistics = new WeaponStatistics(0.27f, 3, 800f, 0.8f, 13f);
						break;
					case 9:
						weaponStatistics = new WeaponStatistics(0.27f, 3, 900f, 0.8f, 15f);
						break;
					case 10:
						weaponStatistics = new WeaponStatistics(0.28f, 3, 1000f, 1.2f, 20f);
						break;
					case 11:
						weaponStatistics = new WeaponStatistics(0.26f, 3, 1100f, 1.2f, 20f);
						break;
					case 12:
						weaponStatistics = new WeaponStatistics(0.24f, 3, 1200f, 1.1f, 20f);
						break;
					case 13:
						weaponStatistics = new WeaponStatistics(0.22f, 3, 1300f, 1.1f, 24f);
						break;
					case 14:
						weaponStatistics = new WeaponStatistics(0.20f, 3, 1400f, 1f, 24f);
						break;
					case 15:
						weaponStatistics = new WeaponStatistics(0.22f, 4, 1100f, 1f, 24f);
						break;
					case 16:
						weaponStatistics = new WeaponStatistics(0.20f, 4, 1100f, 1, 24f);
						break;
					case 17:
						weaponStatistics = new WeaponStatistics(0.18f, 4, 1200f, 0.9f, 28f);
						break;
					case 18:
						weaponStatistics = new WeaponStatistics(0.16f, 4, 1200f, 0.9f, 28f);
						break;
					case 19:
						weaponStatistics = new WeaponStatistics(0.14f, 4, 1400f, 0.9f, 28f);
						break;
					case 20:
						weaponStatistics = new WeaponStatistics(0.14f, 5, 1400f, 0.9f, 32f);
						break;
					default:
						weaponStatistics = new WeaponStatistics(0.15f, 4, 800 + (value * 30), 0.7f, 20f);
						break;
            }

            //adjust for darkmatter
            if (inDarkMatterMode)
            {
                // Dark matter runs before the cap, so level 1 goes from 3 bullets to 4, and level
                // 20 reaches 6 before the cap below trims it to 5. Level 1's reload becomes 0.30 *
                // 0.6 = 0.18.
                weaponStatistics.reloadTime *= 0.6f;
                weaponStatistics.bulletDamage *= 0.9f;
                weaponStatistics.bulletSpeed = 1500f;
                weaponStatistics.bulletLife -= 0.2f;
                weaponStatistics.bulletCount += 1;
            }

            if (weaponStatistics.bulletCount > 5)
            {
                weaponStatistics.bulletCount = 5;
            }

            //adjust for enemy
            if (!isPlayer)
            {
                // Enemy scaling comes after dark matter's fixed 1500, so an enemy in dark matter
                // fires at 1200.
                weaponStatistics.bulletSpeed *= 0.8f;
            }

            //base off of damage per second
            if (weaponStatistics.reloadTime < 0.1f)
            {
                // For example, level 19 in dark matter gives 0.14 * 0.6 = 0.084, which is raised
                // to 0.1 here.
                weaponStatistics.reloadTime = 0.1f;
            }
        }
    }
}
