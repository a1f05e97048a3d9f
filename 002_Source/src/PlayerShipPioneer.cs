/*
 * Player ship that uses the pioneer texture and carries two primary weapons, a fanning shot and a
 * crescent, both set to level 10 and offset (0, 30). It also carries force-wave and shield
 * secondary weapons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class PlayerShipPioneer: BasePlayerShip
    {
        public PlayerShipPioneer(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            Sprite shipSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/playerships/pioneer"),1);
            spriteList.Add(shipSprite);

            WeaponFanningShot fanningShot = new WeaponFanningShot(this);
            fanningShot.setWeaponLevel(10);
            fanningShot.setOffset(new Vector2(0, 30));
            primaryWeapons.Add(fanningShot);

			WeaponCrescent crescent = new WeaponCrescent(this);
            crescent.setWeaponLevel(10);
            crescent.setOffset(new Vector2(0, 30));
            primaryWeapons.Add(crescent);

            secondaryWeapons.Add(new WeaponSpForceWave(this));
            secondaryWeapons.Add(new WeaponSpShield(this));
        }

        /// <summary>
        /// Adds nothing to the base drawing.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }
    }
}
