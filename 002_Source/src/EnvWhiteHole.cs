using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids {
	/// <summary>
	/// A white hole that pushes away things, and eats away anything near its core.
	/// </summary>
	class EnvWhiteHole : Entity {

		/// <summary>
		/// Rotations for each layer.
		/// </summary>
		private float[] rotations;

        /// <summary>
        /// Rotation speeds for each layer.
        /// </summary>
        private float[] rotationSpeeds;

		/// <summary>
		/// Create a new white hole, starting with 1000 mass.
		/// </summary>
		/// <param name="manager">Entity manager instance.</param>
		/// <param name="initParams">Init params, empty.</param>
		public EnvWhiteHole(EntityManager manager, ParameterSet initParams) : base(manager, initParams) {

            ContentManager content = manager.parameters.game.Content;

			//setup sprites
            Sprite l1 = new Sprite(content.Load<Texture2D>(@"gfx/env/whitehole1"), 1, 0.9f);
            // Each layer gets a slightly smaller layer depth, 0.9 down to 0.8995, so no two layers
            // share a depth and their draw order stays fixed.
            Sprite l2 = new Sprite(content.Load<Texture2D>(@"gfx/env/whitehole2"), 1, 0.8999f);
            Sprite l3 = new Sprite(content.Load<Texture2D>(@"gfx/env/whitehole3"), 1, 0.8998f);
            Sprite l4 = new Sprite(content.Load<Texture2D>(@"gfx/env/whitehole4"), 1, 0.8997f);
            Sprite l5 = new Sprite(content.Load<Texture2D>(@"gfx/env/whitehole5"), 1, 0.8996f);
            Sprite l6 = new Sprite(content.Load<Texture2D>(@"gfx/env/whitehole6"), 1, 0.8995f);
			
			//add the sprites to the stack
			this.spriteList.Add(l1);
			this.spriteList.Add(l2);
			this.spriteList.Add(l3);
			this.spriteList.Add(l4);
			this.spriteList.Add(l5);
            this.spriteList.Add(l6);

			//create rotations array
			this.rotations = new float[spriteList.Count];
            this.rotationSpeeds = new float[spriteList.Count];

			for (int i = 0; i < this.rotations.Length; i++) {
				this.rotations[i] = 0;
                // Layer i turns at 1 + 0.5·i per second: layer 0 at 1, layer 5 at 3.5.
                this.rotationSpeeds[i] = 1 + i * 0.5f;
			}

			//white hole stuff
			this.spin = 1f;
			this.spinFriction = 0f;
			this.rotationSpeed = 0f;
			this.friction = 0.02f;
			this.mass = 1000;
			this.entityType = EntityType.Environment;
		}

		/// <summary>
		/// Applies forces, rotates the layers and spawns particles.
		/// </summary>
		/// <param name="gameTime">GameTime instance, for framerate independance.</param>
		public override void update(GameTime gameTime) {

			//push all the things
			this.manager.applyLinearForce(this.position, 300 + this.mass / 10, 2000 * this.mass, EntityType.PlayerBullet);
			this.manager.applyLinearForce(this.position, 600 + this.mass / 10, 3000 * this.mass, EntityType.PlayerShip);
			this.manager.applyLinearForce(this.position, 300 + this.mass / 10, 2000 * this.mass, EntityType.EnemyBullet);
			this.manager.applyLinearForce(this.position, 600 + this.mass / 10, 3000 * this.mass, EntityType.EnemyShip);
			this.manager.applyLinearForce(this.position, 400 + this.mass / 10, 100 * this.mass, EntityType.Pickup);
			this.manager.applyLinearForce(this.position, 600 + this.mass / 10, 5000 * this.mass, EntityType.Asteroid);

            // Particles get the same push, at radius 500 and strength 200,000 when mass is 1000.
            this.manager.getWorld().getParticleManager().applyLinearForce(position, 400 + this.mass / 10, 200 * this.mass);

			//update rotations
			for (int i = 0; i < this.rotations.Length; i++) {
				// Scaled by elapsed seconds so layer rotation does not depend on frame rate.
				this.rotations[i] += this.rotationSpeeds[i] * (float)gameTime.ElapsedGameTime.TotalSeconds;
			}

			//spawn particles
			if (this.manager.getRandom().NextDouble() < 0.4) {
                Sprite sprite = new Sprite(this.manager.parameters.game.Content.Load<Texture2D>(@"gfx/particles/wh_spark01"), 1, 0.9f);
                sprite.setColor(new Color(1f, 1f, 1f, 0.6f));

                double rotation = this.manager.getRandom().NextDouble() * 2 * Math.PI;
                Vector2 velocity = Util.RotationToVector2((float)rotation);
                // Speed is 500 to 799, since Next's upper bound is exclusive.
                velocity *= (float)this.manager.getRandom().Next(500, 800);

                Particle p = new Particle(this.manager.getWorld().getParticleManager(), sprite, this.position, velocity, 0, 1.0);
                p.setHasPhysics(false);
				p.setSpin(1);

				p.setScale(1.5f);

                this.manager.getWorld().getParticleManager().Spawn(p);

			}

			base.update(gameTime);
		}

		/// <summary>
		/// Collide with entity, snuffs out a bullet if it's too close to the core.
		/// </summary>
		/// <param name="e">The entity that we collided with.</param>
		/// <param name="ownerSprite">Our sprite.</param>
		/// <param name="targetSprite">Their sprite.</param>
		public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite) {

			if (e.getEntityType() == EntityType.PlayerBullet || e.getEntityType() == EntityType.EnemyBullet) {
				// Only bullets within 40 of the centre are removed. Bullets farther out still get
				// the normal base collision.
				if ((e.getPosition() - this.position).Length() < 40) { //ohh close!
					e.shouldGarbage();
				}
			}

			base.collideWith(e, ownerSprite, targetSprite);
		}

		/// <summary>
		/// Draw all layers of the white hole.
		/// </summary>
		/// <param name="spriteBatch">SpriteBatch to draw to.</param>
		/// <param name="gameTime">GameTime instance, for draw timing.</param>
		public override void Draw(SpriteBatch spriteBatch, GameTime gameTime) {

			//draw with rotation
			for (int i = 0; i < this.spriteList.Count; i++) {
				this.spriteList[i].setRotation(this.rotations[i]);
				this.spriteList[i].draw(spriteBatch, this.position);
			}

		}

	}
}
