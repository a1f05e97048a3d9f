/*
 * Defines a secondary weapon with an energy cost of 40. Firing spawns a shockwave effect centred
 * on the firing entity, which is excluded through "ignoreEntity". It then applies the same linear
 * explosion damage from that position to enemy ships and to asteroids, and finally runs the base
 * fire logic.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class WeaponSpForceWave : BaseWeapon
    {
        public WeaponSpForceWave(Entity entity)
            : base(entity)
        {
            icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/secondary/forcewave"), 1);
            energyCost = 40f;

        }

        public override void fire()
        {
            entity.getManager().spawnEntity(new FXShockwave(
                    entity.getManager(),
                    new ParameterSet(
                        "life", 1f, 
                        "strength", 20000000, 
                        "scale", 5.0f, 
                        "ignoreEntity", entity, 
                        "sprite", "gfx/fx/ring", 
                        "radius", 1200f)),
                entity.getPosition());

            // Damage is applied once per entity type, so the same settings are passed twice, once
            // for enemy ships and once for asteroids.
            entity.getManager().dealLinearExplosionDamage(
                entity.getPosition(), 
                800, 
                1000,
                EntityType.EnemyShip,
                DamageType.Explosion
                );

            entity.getManager().dealLinearExplosionDamage(
                entity.getPosition(), 
                800, 
                1000,
                EntityType.Asteroid,
                DamageType.Explosion
                );

            base.fire();
        }
        
    }
}
