/*
 * Defines a player ship with one sprite, two primary weapons (a laser thrower and a barrage, both
 * at level 10 and offset by (0, 30)) and two secondary weapons, a bomb and a white hole.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Ikaroids
{
    class PlayerShipSantusRho : BasePlayerShip
    {
        public PlayerShipSantusRho(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
        {
            // The texture is loaded through the game's content manager held by the entity
            // manager's parameters.
            Sprite baseSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/playerships/santusrho"), 1);
            spriteList.Add(baseSprite);

            WeaponLaserThrower laser = new WeaponLaserThrower(this);
            laser.setWeaponLevel(10);
            laser.setOffset(new Vector2(0, 30));
            primaryWeapons.Add(laser);

            WeaponBarrage barrage = new WeaponBarrage(this);
            barrage.setWeaponLevel(10);
            // Only the barrage is given a bullet texture here; the laser thrower is configured
            // with level and offset alone.
            barrage.setBulletTexture(manager.parameters.game.Content.Load<Texture2D>("gfx/bullets/laserbolt"));
            barrage.setOffset(new Vector2(0, 30));
            primaryWeapons.Add(barrage);

            secondaryWeapons.Add(new WeaponSpBomb(this));
            secondaryWeapons.Add(new WeaponSpWhiteHole(this));
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Draws nothing of its own beyond what the base ship draws.
            base.Draw(spriteBatch, gameTime);
        }
    }
}
