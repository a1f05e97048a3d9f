/*
 * Sets up a bullet entity with unit mass and no spin. Its type is a player or enemy bullet
 * depending on isPlayer, and it gets a behaviour that expires it after life seconds with the given
 * fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Ikaroids
{
    class BaseBullet : Entity
    {
        public float damage = 10;

        public BaseBullet(EntityManager manager, bool isPlayer, double life, double fade)
            : base(manager, null)
        {
            this.mass = 1;
            this.spin = 0;

            if (isPlayer)
            {
                this.entityType = EntityType.PlayerBullet;
            }
            else
            {
                this.entityType = EntityType.EnemyBullet;
            }

            behaviours.Add(new BehaviourExpires(this, life, fade));
        }
    }
}
