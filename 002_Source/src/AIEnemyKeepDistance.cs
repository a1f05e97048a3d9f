using System;

using Ikaroids;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// Holds the target at preferredDistance with a 100 unit dead band. Inside 600 the ship backs
    /// off, beyond 800 it closes in, and in between it strafes sideways.
    /// </summary>
    class AIEnemyKeepDistance : BaseAIPackage
    {
        private BaseEnemyShip entityShip;
        private float currentNormalMovement;  // holds the current normal movement that is being modulated
        private float preferredDistance = 700.0f;
        private float maxNormalMovement = 1.0f;  // record normal movement is set to
        private float firingRange = 800;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="e"></param>
        public AIEnemyKeepDistance(Entity e)
            : base(e)
        {
            try
            {
                // A non-enemy entity makes the cast throw, which leaves entityShip null, and
                // Update then marks the package finished.
                entityShip = (BaseEnemyShip)e;
            }
            catch { }
        }

        /// <summary>
        /// update this.object
        /// </summary>
        /// <param name="gameTime">current state of time</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (entityShip == null)
            {
                finished = true;
                return;
            }

            // every once in a while have a turn at randomizing 
            aiTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            if (aiTimer <= 0)
            {
                aiTimer = aiTimerFull;
                // Strafe factor in [-maxNormalMovement, maxNormalMovement), re-rolled every
                // aiTimerFull seconds. For example NextDouble 0.75 gives (0.75 - 0.5) * 1 * 2 =
                // 0.5.
                currentNormalMovement = (float)((entity.getManager().getRandom().NextDouble() - 0.5) * maxNormalMovement * 2);
            }

            // stop if we don't have a target yet
            if (targetEntity == null)
            {
                return;
            }

            // calculate angle and vector of linear approach, and then rotation
            Vector2 v = targetEntity.getPosition() - entity.getPosition();
            Vector2 n = new Vector2(v.X, v.Y);
            // Normalizing a zero vector would divide by a zero length, so n stays zero when the
            // ships overlap.
            if (v != Vector2.Zero)
            {
                n.Normalize();
            }

            entity.setTargetRotation(Util.Vector2ToRotation(v));

            // shoot if the target is within range
            if (v.Length() < firingRange)
            {
                entityShip.fire();
            }

            // decide where the ship should go
            if (v.Length() < preferredDistance - 100)
            {
                entityShip.addForce(-n * entityShip.getEngineForce());
            }
            else if (v.Length() > preferredDistance + 100)
            {
                // Closing in uses 1.2 times the engine force, while backing off uses only 1.0.
                entityShip.addForce(n * entityShip.getEngineForce() * 1.2f);
            }
            else
            {
                // Perpendicular to the line to the target; the sign of currentNormalMovement picks
                // the side.
                Vector2 normal = new Vector2(n.Y, -n.X);
                entityShip.addForce(normal * entityShip.getEngineForce() * currentNormalMovement);
            }
        }

    }
}
