/*
 * A weapon that fires a volley of bullets from the owner's spawn point: the first goes straight
 * along the spawn facing and the rest scatter within a random spread. setWeaponLevel takes stats
 * from a per-level table, then adjusts them for dark matter mode and for non-player owners, and
 * floors the reload time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
	/// <summary>
	/// A firing pattern which uses multiple bullets, each fires in the same direction.
	/// </summary>
	class WeaponBarrage : BaseWeapon
	{
		/// <summary>
		/// The bullet texture used for every new bullet; setBulletTexture can replace the default.
		/// </summary>
		private Texture2D txBullet;


		public WeaponBarrage(Entity entity)
			: base(entity)
		{
			icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/primary/barrage"), 1);
			txBullet = entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/simple");
		}



		public void setBulletTexture(Texture2D texture)
		{
			txBullet = texture;
		}




		public override void fire()
		{
			// With no firing direction, nothing happens, including base.fire.
			if (entity.getFiringDirection() == Vector2.Zero) return;


			if (entity.getEntityType() == EntityType.PlayerShip)
			{
				try
				{
					// Only player ships play the shot sound; exceptions from playback are ignored.
					seShoot.Play(entity.getManager().parameters.gameOptions.effectsVolume, 0, 0);
				}
				catch (Exception e)
				{
				}
			}


			bool isFromPlayer = (entity.getEntityType() == EntityType.PlayerShip);
			Vector2 spawnPos = getSpawnPosition();
			Vector2 bulletFacing = Vector2.Zero;
			float bulletRadians = Util.Vector2ToRotation(getSpawnFacing());


			// An ArgumentException stops the remaining bullets of the volley, but base.fire still
			// runs afterwards.
			try
			{
				for (int i = 0; i < weaponStatistics.bulletCount; i++)
				{
					if (i == 0)
					{
						bulletFacing = Util.RotationToVector2(bulletRadians);
					}
					else
					{
						// The offset is random in [-v/2, v/2), where v is specificValue01; v = 0.2
						// spreads bullets by up to ±0.1 around the aim.
						bulletFacing = Util.RotationToVector2(bulletRadians + ((float)(entity.getManager().getRandom().NextDouble() * weaponStatistics.specificValue01 - weaponStatistics.specificValue01 * 0.5d)));
					}


					SimpleBullet bullet = new SimpleBullet(entity.getManager(), isFromPlayer, txBullet, bulletFacing, weaponStatistics.bulletSpeed, weaponStatistics.bulletLife, weaponStatistics.bulletDamage);
					bullet.setRotation(bulletFacing);
					// Each bullet inherits 20% of the shooter's velocity.
					bullet.setVelocity(bullet.getVelocity() + entity.getVelocity() * 0.2f);


					if (!isFromPlayer)
					{
						// Enemy bullets are tinted green and given danger ranking 1.
						bullet.getSpriteAt(0).setColor(new Color(0.2f, 1f, 0.4f));
						bullet.setDangerRanking(1);
					}


					entity.getManager().spawnEntity(bullet, spawnPos);
				}
			}
			catch (ArgumentException)
			{
			}


			base.fire();
		}



		public override void setWeaponLevel(int value)
		{
			// The base call runs first, and the table below then overwrites weaponStatistics.
			base.setWeaponLevel(value);

			switch (value)
			{
				// Any level outside 1–20, including 0, uses the default row.
				default:
					weaponStatistics = new WeaponStatistics(0.35f, 8, 1200, 0.8f, 20, 1.0f, 0.0f); break;

				case 1: weaponStatistics = new WeaponStatistics(0.50f, 4, 1000, 1.0f, 010, 1.00f, 0.0f); break;
				case 2: weaponStatistics = new WeaponStatistics(0.50f, 4, 1000, 1.0f, 010, 1.00f, 0.0f); break;
				case 3: weaponStatistics = new WeaponStatistics(0.45f, 4, 1000, 1.0f, 011, 1.00f, 0.0f); break;
				case 4: weaponStatistics = new WeaponStatistics(0.45f, 4, 1000, 1.0f, 011, 1.00f, 0.0f); break;
				case 5: weaponStatistics = new WeaponStatistics(0.50f, 5, 1000, 1.0f, 012, 1.00f, 0.0f); break;
				case 6: weaponStatistics = new WeaponStatistics(0.50f, 5, 1000, 1.0f, 012, 1.00f, 0.0f); break;
				case 7: weaponStatistics = new WeaponStatistics(0.45f, 5, 1000, 1.0f, 013, 1.00f, 0.0f); break;
				case 8: weaponStatistics = new WeaponStatistics(0.45f, 5, 1000, 1.0f, 013, 1.00f, 0.0f); break;
				case 9: weaponStatistics = new WeaponStatistics(0.45f, 5, 1000, 1.0f, 015, 1.00f, 0.0f); break;
				
				case 10: weaponStatistics = new WeaponStatistics(0.50f, 4, 1200, 0.85f, 025, 0.70f, 0.0f); break;
				case 11: weaponStatistics = new WeaponStatistics(0.45f, 4, 1300, 0.85f, 025, 0.70f, 0.0f); break;
				case 12: weaponStatistics = new WeaponStatistics(0.50f, 5, 1400, 0.85f, 025, 0.80f, 0.0f); break;
				case 13: weaponStatistics = new WeaponStatistics(0.45f, 5, 1200, 0.85f, 025, 0.80f, 0.0f); break;
				case 14: weaponStatistics = new WeaponStatistics(0.390f, 5, 1300, 0.85f, 025, 0.80f, 0.0f); break;
				case 15: weaponStatistics = new WeaponStatistics(0.44f, 6, 1400, 0.85f, 025, 0.90f, 0.0f); break;
				case 16: weaponStatistics = new WeaponStatistics(0.380f, 6, 1200, 0.80f, 025, 0.90f, 0.0f); break;
				case 17: weaponStatistics = new WeaponStatistics(0.43f, 7, 1300, 0.80f, 025, 1.00f, 0.0f); break;
				case 18: weaponStatistics = new WeaponStatistics(0.370f, 7, 1400, 0.80f, 025, 1.00f, 0.0f); break;
				case 19: weaponStatistics = new WeaponStatistics(0.42f, 8, 1300, 0.80f, 025, 1.00f, 0.0f); break;
				case 20: weaponStatistics = new WeaponStatistics(0.35f, 8, 1400, 0.80f, 030, 1.00f, 0.0f); break;
			}



			// Dark matter mode multiplies reload time by 0.6 (0.5 becomes 0.3), adds two bullets,
			// cuts damage by 10%, fixes speed at 1500 and shortens life by 0.1.
			if (inDarkMatterMode)
			{
				weaponStatistics.reloadTime *= 0.6f;
				weaponStatistics.bulletCount += 2;
				weaponStatistics.bulletDamage *= 0.9f;
				weaponStatistics.bulletSpeed = 1500;
				weaponStatistics.bulletLife -= 0.1f;
			}

			// Applied after dark matter, so an enemy's 1500 speed becomes 975.
			if (!isPlayer)
			{
				weaponStatistics.bulletSpeed *= 0.65f;
				weaponStatistics.bulletLife *= 0.9f;
			}
			
			// A reload time of 0.35 scaled by 0.6 gives 0.21, which this floor raises to 0.25.
			if (weaponStatistics.reloadTime < 0.25f) weaponStatistics.reloadTime = 0.25f;
		}
	}
}
