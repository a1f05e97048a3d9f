/*
 * Secondary shield weapon with an energy cost of 99. Firing acts only on player ships and only
 * while their shield is off, so firing while shielded neither re-enables the shield nor reaches
 * the base fire.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Ikaroids;

namespace Ikaroids {
    class WeaponSpShield: BaseWeapon {
        public WeaponSpShield(Entity entity) : base(entity) {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/secondary/shield"), 1);

            this.energyCost = 99f;
        }

        public override void fire() {
            if (this.entity.getEntityType() == EntityType.PlayerShip) {
                BasePlayerShip ship = (BasePlayerShip)entity;
                if (!ship.isShieldEnabled()) {
                    ship.enableShield();
                    base.fire();
                }
            }
        }
    }
}
