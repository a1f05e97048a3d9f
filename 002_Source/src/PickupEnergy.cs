using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids {
	/// <summary>
	/// Energy bonus pickup. Gives the player energy.
	/// </summary>
	class PickupEnergy : Entity {

		/// <summary>
		/// How much energy do we add to the player's energy bar?
		/// </summary>
		private int energyAmount;

		/// <summary>
		/// A small hud sprite to show how much we're worth.
		/// </summary>
		private Sprite overlaySprite;

		/// <summary>
		/// Sound played when a player picks us up.
		/// </summary>
		private SoundEffect pickupSound;
		
		/// <summary>
		/// Create a new powerup and initialise some stuff.
		/// </summary>
		/// <param name="manager">Entity manager instance.</param>
		/// <param name="initParams">Can contain the parameter "energy" which controls how much energy
		/// we give away when we're picked up.</param>
		public PickupEnergy(EntityManager manager, ParameterSet initParams) : base(manager, initParams) {

			//load params
			if (initParams != null && initParams.isParameterSet("energy"))
				this.energyAmount = initParams.getParameterAsInt("energy");
			else
                this.energyAmount = 20;

			//load sprite, setup some bonus
			this.spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/energy"), 1));
			// The body draws at 75% alpha. Draw copies this sprite's alpha onto the overlay, so
			// the overlay fades together with the body.
			this.spriteList[0].setColor(new Color(1, 1, 1, 0.75f));

			//general setup
			this.entityType = EntityType.Pickup;
			this.overlaySprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/pickups/energy_hud"), 1);
			// This origin places the value overlay offset from the pickup's position rather than
			// centred on it.
			this.overlaySprite.setSpriteOrigin(new Vector2(50, 140));

			this.pickupSound = manager.parameters.game.Content.Load<SoundEffect>("sfx/pickups/powerup");

			//random spin
			this.spin = (float)(this.manager.getRandom().NextDouble() - 0.5) * 20f;

			//keep a minimum spin
			if (Math.Abs(this.spin) < 3f) {
				// Spin starts in -10..10. Any magnitude below 3 is raised to 3 with the same sign,
				// so 1.2 becomes 3 and -0.4 becomes -3. Exactly 0 becomes 3.
				if (this.spin < 0f)
					this.spin = -3f;
				else
					this.spin = 3f;
			}

			//physics
			this.boundingRadius = 20;
			this.mass = 1;
			this.friction = 0.05f;
			this.aiPackages.Add(new AIPickupDriftToPlayer(this));
			this.behaviours.Add(new BehaviourExpiresFlashing(this, 8, 3));
		}

		/// <summary>
		/// Triggered when we run into something.
		/// </summary>
		/// <param name="e">The entity we collied into.</param>
		/// <param name="ownerSprite">Our sprite.</param>
		/// <param name="targetSprite">Their sprite.</param>
		public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite) {

			//if we collide with a player's ship, give the powerup to him and remove us
			if (e.getEntityType() == EntityType.PlayerShip) {
				this.pickupSound.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
				// This cast holds only while every PlayerShip-typed entity derives from
				// BasePlayerShip. Otherwise it throws InvalidCastException.
				BasePlayerShip ship = (BasePlayerShip)e;
				ship.modEnergy(this.energyAmount);
				// The pickup is only marked for removal here, and it is still passed to the base
				// collideWith below.
				this.shouldGarbage();
			}

			base.collideWith(e, ownerSprite, targetSprite);
		}

		/// <summary>
		/// Draw the powerup.
		/// </summary>
		/// <param name="spriteBatch">Sprite batch to draw to.</param>
		/// <param name="gameTime">Gametime instance, for drawtime.</param>
		public override void Draw(SpriteBatch spriteBatch, GameTime gameTime) {
			base.Draw(spriteBatch, gameTime);

			//and draw our overlay, which doesn't rotate
			if(this.shouldDraw) {
				// Takes the body sprite's current alpha, so the overlay follows any fade applied
				// to the body.
				this.overlaySprite.setColor(new Color(Color.White, this.spriteList[0].getColor().A));
				this.overlaySprite.draw(spriteBatch, this.position);
			}

		}

	}
}
