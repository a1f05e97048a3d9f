/*
 * Steers an enemy ship straight at its current target each frame, using the ship's own engine
 * force, and fires whenever the target is closer than 900 units. The package finishes itself if
 * its entity is not a BaseEnemyShip. It does nothing while no target is set.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class AIEnemyDriftToPlayer : BaseAIPackage
    {
        BaseEnemyShip entityShip;
        float firingRange = 900;

        public AIEnemyDriftToPlayer(Entity e) : base(e)
        {
            aiTimerFull = 2.0;
            try
            {
                // A failed cast is caught, so entityShip stays null and Update ends the package on
                // its first call.
                entityShip = (BaseEnemyShip)e;
            }
            catch
            {
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (entityShip == null)
            {
                finished = true;
                return;
            }

            if (targetEntity == null) return;

            Vector2 directionVector = targetEntity.getPosition() - entityShip.getPosition();
            // The distance is read before normalising because the firing check below needs the raw
            // length.
            float targetDistance = directionVector.Length();
            directionVector.Normalize();

            aiTimer -= gameTime.ElapsedGameTime.TotalSeconds;

            // A ship with zero engine force neither turns nor moves but still fires.
            if (entityShip.getEngineForce() > 0)
            {
                entity.setTargetRotation(Util.Vector2ToRotation(directionVector));
                // The push equals engineForce along the line to the target, e.g. a force of 8000
                // times a unit vector.
                entityShip.addForce(entityShip.getEngineForce() * directionVector);
            }

            if (targetDistance < firingRange)
            {
                entityShip.fire();
            }
        }
    }
}
