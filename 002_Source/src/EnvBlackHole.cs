/*
 * An environment entity that, on each update, pulls nearby entities and particles, destroys
 * particles and deals compression damage near its centre, and merges with other black holes it
 * touches. Every radius and strength scales with mass, so a merge, which doubles mass, enlarges
 * every effect. Drawing stacks six counter-rotating core layers and a ring.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Ikaroids
{
	class EnvBlackHole : Entity
	{



		public EnvBlackHole(EntityManager manager, ParameterSet initParams)
			: base(manager, initParams)
		{
			ContentManager Content = manager.parameters.game.Content;


			// Six core layers come first and the ring last; Draw relies on this order to treat the
			// final sprite as the ring.
			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole1"), 1, 0.90f));
			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole2"), 1, 0.899f));
			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole3"), 1, 0.898f));
			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole4"), 1, 0.897f));
			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole5"), 1, 0.895f));
			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole6"), 1, 0.894f));

			spriteList.Add(new Sprite(Content.Load<Texture2D>("gfx/env/blackhole_ring"), 1, 0.90f));


			this.spin = -1f;
			this.spinFriction = 0;
			this.rotationSpeed = 0;
			this.friction = 0.02f;
			// At mass 1000 the pull radius is 500 for bullets, pickups and particles, 700 for
			// ships and asteroids, and the crush radius is 40.
			this.mass = 1000;


			entityType = EntityType.Environment;
		}




		public override void update(GameTime gameTime)
		{
			// Each entity type gets its own radius and strength. At mass 1000, player bullets get
			// radius 500 and strength -1,000,000, and asteroids receive the largest magnitude.
			manager.applyLinearForce(position, 400 + mass / 10, -1000 * mass, EntityType.PlayerBullet);
			manager.applyLinearForce(position, 600 + mass / 10, -2000 * mass, EntityType.PlayerShip);
			manager.applyLinearForce(position, 400 + mass / 10, -1400 * mass, EntityType.EnemyBullet);
			manager.applyLinearForce(position, 600 + mass / 10, -3000 * mass, EntityType.EnemyShip);
			manager.applyLinearForce(position, 400 + mass / 10, -100 * mass, EntityType.Pickup);
			manager.applyLinearForce(position, 600 + mass / 10, -16000 * mass, EntityType.Asteroid);


			manager.getWorld().getParticleManager().applyLinearForce(position, 400 + mass / 10, -200 * mass);
			// mass / 100 * 4 gives 40 at mass 1000 and 80 after one merge.
			manager.getWorld().getParticleManager().destroyParticlesWithinRadius(position, mass / 100 * 4);


			// Ships and asteroids inside the crush radius take damage equal to the current mass.
			manager.dealLinearExplosionDamage(position, mass / 100 * 4, mass, EntityType.EnemyShip, DamageType.Compression);
			manager.dealLinearExplosionDamage(position, mass / 100 * 4, mass, EntityType.PlayerShip, DamageType.Compression);
			manager.dealLinearExplosionDamage(position, mass / 100 * 4, mass, EntityType.Asteroid, DamageType.Compression);


			// The exact type check means that only EnvBlackHole instances, not subclasses, can
			// merge.
			for (int i = 0; i < manager.entityByType[(int)EntityType.Environment].Count; i++)
			{
				if (manager.entityByType[(int)EntityType.Environment][i].GetType() == typeof(EnvBlackHole))
				{
					try
					{
						EnvBlackHole env = (EnvBlackHole)manager.entityByType[(int)EntityType.Environment][i];
						if (env == this) continue;

						// The !garbage check stops a hole already marked for removal from
						// absorbing another. The one whose update runs first survives, its mass
						// doubles, and its scale is set to 1.6 however many merges occur.
						if ((env.getPosition() - position).Length() < 40 && !garbage)
						{
							env.shouldGarbage();
							scale = 1.6f;
							mass += mass;
						}
					}
					catch (Exception e)
					{ }
				}
			}



			base.update(gameTime);
		}



		public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
		{
			// Bullets are removed only within a fixed 40 units of the centre, whatever the mass.
			if (e.getEntityType() == EntityType.PlayerBullet || e.getEntityType() == EntityType.EnemyBullet) //bullet
			{
				if ((e.getPosition() - position).Length() < 40)
				{
					e.shouldGarbage();
				}
			}


			base.collideWith(e, ownerSprite, targetSprite);
		}



		public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
		{
			// Layer i spins at rotation × (1 + 0.8i), so layer 0 turns at 1× and layer 5 at 5×.
			for (int i = 0; i < spriteList.Count - 1; i++)
			{
				spriteList[i].setRotation(rotation * (1 + i * 0.8f));
				spriteList[i].setScale(scale);
				spriteList[i].draw(spriteBatch, position);
			}


			// The ring uses the base rotation and is drawn 1.5 times larger than the core.
			spriteList[spriteList.Count - 1].setRotation(rotation);
			spriteList[spriteList.Count - 1].setScale(scale * 1.5f);
			spriteList[spriteList.Count - 1].draw(spriteBatch, position);
		}
	}
}
