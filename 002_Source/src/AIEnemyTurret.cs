using System;

using Ikaroids;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// Stationary behaviour: turns to face the target and fires within 1200 units, but never adds
    /// force.
    /// </summary>
    class AIEnemyTurret : BaseAIPackage
    {
        private float firingRange = 1200;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="e"></param>
        public AIEnemyTurret(Entity e)
            : base(e)
        {
            aiTimerFull = 3.0;
            aiTimer = 0;
        }

        /// <summary>
        /// update this.object
        /// </summary>
        /// <param name="gameTime">current state of time</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (targetEntity == null)
            {
                return;
            }

            // Safe to cast because updateTarget only ever assigns player ships.
            BasePlayerShip p = (BasePlayerShip)targetEntity;

            // calculate angle and vector of linear approach
            Vector2 v = p.getPosition() - entity.getPosition();
            Vector2 n = new Vector2(v.X, v.Y);

            if (v != Vector2.Zero)
            {
                n.Normalize();
            }
            entity.setTargetRotation(Util.Vector2ToRotation(v));

            // Only enemy ships can fire; other entity types just rotate.
            if (entity.getEntityType() == EntityType.EnemyShip)
            {
                BaseEnemyShip e = (BaseEnemyShip)entity;

                // shoot if the target is within range
                if (v.Length() < firingRange)
                {
                    e.fire();
                }
            }
        }
    }
}
