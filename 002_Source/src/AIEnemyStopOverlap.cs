/*
 * Pushes other enemy ships away from this enemy ship on every update so they stop overlapping, and
 * ends itself when its entity is not a BaseEnemyShip.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class AIEnemyStopOverlap : BaseAIPackage
    {
        private BaseEnemyShip entityShip;

        public AIEnemyStopOverlap(Entity e)
            : base(e)
        {
            aiTimerFull = 2;
            try
            {
                // A failed cast is caught and leaves entityShip null, and Update then marks the
                // package finished.
                entityShip = (BaseEnemyShip)e;
            }
            catch { }
        }

        public override void Update(GameTime gameTime)
        {
            if (entityShip == null)
            {
                finished = true;
                return;
            }

            // Repel any enemies overlapping yourself.
            entity.getManager().applyLinearForce(entityShip.getPosition(), entityShip.getSpriteAt(0).getWidth(), 1000000, EntityType.EnemyShip);


        }
    }
}
