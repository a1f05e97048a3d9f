/*
 * A secondary weapon costing 50 energy; firing it attaches a boost behaviour to its owning entity
 * and then runs the base fire.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class WeaponSpBoost : BaseWeapon
    {
        public WeaponSpBoost(Entity entity)
            : base(entity)
        {
            icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>
                ("gfx/icons/secondary/boost"), 1);
            energyCost = 50;
        }

        public override void fire()
        {
            entity.addBehaviour(new BehaviourBoost(entity, 0.6, 60000.0f));
           
            base.fire();
        }
    }
}
