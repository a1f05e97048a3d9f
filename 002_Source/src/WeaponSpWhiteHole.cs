/*
 * Special weapon costing 99 energy. Firing it creates a white hole with an expiry behaviour of 30
 * and spawns it through an FXSpawn effect 5 units along Y from the owner.
 */
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class WeaponSpWhiteHole : BaseWeapon
    {
        // Constructor //
        public WeaponSpWhiteHole(Entity entity) : base(entity)
        {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("gfx/icons/secondary/white_hole"));
            // With the strict check in BasePlayerShip, energy must be above 99 to fire.
            energyCost = 99;
        }

        public override void fire()
        {
            EnvWhiteHole e = new EnvWhiteHole(entity.getManager(), null);
            e.addBehaviour(new BehaviourExpires(e, 30));
            entity.getManager().spawnEntity(new FXSpawn(entity.getManager(), new ParameterSet("spawnEntity", e)), entity.getPosition() + new Vector2(0, 5));

            base.fire();
        }
    }
}
