/*
 * Concrete player ship that sets its own mass and friction and adds its hull sprite after the base
 * shield sprites. It equips a level-10 multi-shot and a level-10 fire-bullet barrage as primaries,
 * plus a bullet bomb and a bomb as specials.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class PlayerShipKohlaraja : BasePlayerShip
    {
        // Constructor //
        public PlayerShipKohlaraja(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
        {

            Sprite s = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/playerships/kohlaraja"));
            mass = 5.5f;
            friction = 0.0615f;
            spriteList.Add(s);

            WeaponMultiShot spam = new WeaponMultiShot(this);
            spam.setWeaponLevel(10);
            spam.setOffset(new Vector2(0, 30));
            // List order is the cycling order, so the multi-shot is index 0 and therefore the
            // starting primary.
            primaryWeapons.Add(spam);
            WeaponBarrage beam = new WeaponBarrage(this);
            beam.setBulletTexture(manager.parameters.game.Content.Load<Texture2D>("gfx/bullets/firebullet"));
            beam.setOffset(new Vector2(0, 30));
            beam.setWeaponLevel(10);
            primaryWeapons.Add(beam);

            secondaryWeapons.Add(new WeaponSpBulletBomb(this));
            secondaryWeapons.Add(new WeaponSpBomb(this));

        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            
            // Adds nothing to the base drawing.
            base.Draw(spriteBatch, gameTime);
        }
        
    }
}
