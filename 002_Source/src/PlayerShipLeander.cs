using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids {
	/// <summary>
	/// Leander ship class.
	/// </summary>
	class PlayerShipLeander : BasePlayerShip {
		
		/// <summary>
		/// Create an instance of Leander!
		/// </summary>
		/// <param name="manager">EntityManager that owns this Leander instance.</param>
		/// <param name="initParams">An empty parameter set.</param>
		public PlayerShipLeander(EntityManager manager, ParameterSet initParams) : base(manager, initParams) {

			Sprite shipSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>(@"gfx/playerships/leander"), 1);
			this.spriteList.Add(shipSprite);

			//add bullet emitter
			WeaponDualShot prime1 = new WeaponDualShot(this);
            // Both primary weapons share the offset (0, 30), so they fire from the same point
            // relative to the ship.
            prime1.setOffset(new Vector2(0, 30));
            // Both primary weapons start at weapon level 10.
            prime1.setWeaponLevel(10);
            this.primaryWeapons.Add(prime1);

		    WeaponFanningShot prime2 = new WeaponFanningShot(this);
            prime2.setOffset(new Vector2(0, 30));
			prime2.setWeaponLevel(10);
			this.primaryWeapons.Add(prime2);

			//add the boost sp
            this.secondaryWeapons.Add(new WeaponSpBoost(this));
            this.secondaryWeapons.Add(new WeaponSpTimeDilate(this));
		}

		/// <summary>
		/// Draws Leander.
		/// </summary>
		/// <param name="spriteBatch">Spritebatch to draw to.</param>
		/// <param name="gameTime">GameTime instance, for drawTime.</param>
		public override void Draw(SpriteBatch spriteBatch, GameTime gameTime) {
			base.Draw(spriteBatch, gameTime);
		}

		/// <summary>
		/// Update logic for Leander.
		/// </summary>
		/// <param name="gameTime">GameTime instance, for framerate independence.</param>
		public override void update(GameTime gameTime) {
			base.update(gameTime);
		}
	}
}
