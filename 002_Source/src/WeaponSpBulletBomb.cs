/*
 * Fires a ring of bullets from the owner entity: two at each of 22 evenly spaced angles. Before
 * that, it pushes nearby enemy bullets away. When the owner is not a player ship, the bullets are
 * tinted green and given danger ranking 1. Each use costs 50 energy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Ikaroids {
    /// <summary>
    /// Special weapon that shoots bullets in all directions and a minor push force.
    /// </summary>
    class WeaponSpBulletBomb : BaseWeapon {

        /// <summary>
        /// Create the 360 shot.
        /// </summary>
        /// <param name="entity"></param>
        public WeaponSpBulletBomb(Entity entity)
            : base(entity) {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/secondary/360shot"), 1);
            this.energyCost = 50;
        }

        /// <summary>
        /// Create two bullets in each of 22 directions.
        /// </summary>
        public override void fire() {

            // Only enemy bullets within 400 units of the owner are pushed, whichever side fires
            // the weapon.
            this.entity.getManager().applyLinearForce(this.entity.getPosition(), 400f, 100000f, EntityType.EnemyBullet);

            SimpleBullet bullet = null;
            Texture2D bulletTexture = this.entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/simple");

            Vector2 rotation;
            bool isPlayer = this.entity.getEntityType() == EntityType.PlayerShip;
            int angles = 22;
            float spawnSpeed = 1500f;
            float damage = 0.9f;

            for (int i = 0; i < angles; i++) {
                // Angles step by 2π/22, about 16.4 degrees each, so i = 11 gives π, pointing
                // straight opposite i = 0.
                rotation = Util.RotationToVector2(MathHelper.TwoPi * ((float)i / angles));

                bullet = new SimpleBullet(this.entity.getManager(), isPlayer, bulletTexture, rotation, spawnSpeed, damage, 30);
                bullet.setRotation(rotation);
                if (!isPlayer) {
                    bullet.getSpriteAt(0).setColor(new Color(0.2f, 1f, 0.3f));
                    bullet.setDangerRanking(1);
                }
                this.entity.getManager().spawnEntity(bullet, this.entity.getPosition());

                // The second bullet keeps the same direction at three quarters speed, 1125 instead
                // of 1500. The shot therefore leaves as two expanding rings, 44 bullets in all.
                bullet = new SimpleBullet(this.entity.getManager(), isPlayer, bulletTexture, rotation, spawnSpeed * 0.75f, damage, 30);
                bullet.setRotation(rotation);
                if (!isPlayer) {
                    bullet.getSpriteAt(0).setColor(new Color(0.2f, 1f, 0.3f));
                    bullet.setDangerRanking(1);
                }
                this.entity.getManager().spawnEntity(bullet, this.entity.getPosition());


            }

            base.fire();
        }

    }
}
