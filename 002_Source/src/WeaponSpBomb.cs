/*
 * Secondary bomb weapon with an energy cost of 40. Firing spawns a large shockwave effect at the
 * owner that ignores the owner. It then deals explosion damage to enemy ships and asteroids around
 * the owner's position; asteroids get the larger value of 1400, which matches the shockwave
 * radius. Finally it runs the base weapon's fire.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Ikaroids;

namespace Ikaroids {
    class WeaponSpBomb: BaseWeapon {
        public WeaponSpBomb(Entity entity) : base(entity) {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/secondary/bomb"), 1);

            this.energyCost = 40f;
        }

        public override void fire() {
            this.entity.getManager().spawnEntity(new FXShockwave(this.entity.getManager(), new ParameterSet(
                "life", 0.5f,
                "strength", 10000000,
                "scale", 2.5f,
                "ignoreEntity", this.entity,
                "sprite", "gfx/fx/shockwave",
                "radius", 1400f)), this.entity.getPosition());

            entity.getManager().dealLinearExplosionDamage(entity.getPosition(), 1000, 3200f, EntityType.EnemyShip, DamageType.Explosion);
            entity.getManager().dealLinearExplosionDamage(entity.getPosition(), 1400, 3200f, EntityType.Asteroid, DamageType.Explosion);
            base.fire();
        }
    }
}
