/*
 * Steers an entity toward the target the base AI package picks. On each update where a target
 * exists, it pushes the entity with a fixed 300-unit force along the unit direction to that
 * target.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class AIPickupDriftToPlayer : BaseAIPackage
    {
        float engineForce;

        public AIPickupDriftToPlayer(Entity e)
            : base(e)
        {
            aiTimerFull = 2;
            engineForce = 300;

            aiVisualRange = 2000;
            aiVisualRangeSquared = aiVisualRange * aiVisualRange;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (targetEntity == null)
            {
                return;
            }
            
            Vector2 force = targetEntity.getPosition() - entity.getPosition();
            force.Normalize();
            entity.addForce(engineForce * force);
        }
    }
}
