/*
 * Makes an entity sweep its aim back and forth around the direction to its target, firing
 * throughout a two-second active phase and then pausing for two seconds before repeating.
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
    class AIEnemyTurretSpray : BaseAIPackage
    {
        BaseEnemyShip entityShip;

        public AIEnemyTurretSpray(Entity e)
            : base(e)
        {
            aiTimerFull = 2.0;
            aiTimer = 0;
            try
            {
                entityShip = (BaseEnemyShip)e;
            }
            catch
            {
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            aiTimer -= gameTime.ElapsedGameTime.TotalSeconds;

            // The timer cycles from 2 down to -2: 2 to 0 is the active sweep and 0 to -2 the
            // pause, so starting at 0 makes the first two seconds a pause.
            if (aiTimer < -2) aiTimer = aiTimerFull;

            if (aiTimer >= 0)
            {
                if (targetEntity == null) return;
                float ang = Util.Vector2ToRotation(targetEntity.getPosition() - entity.getPosition());
                // percent goes from 0 to 1 over the active phase, giving one full sine swing of
                // ±0.9 radians; at aiTimer 1.5, percent is 0.25 and the aim is 0.9 rad past the
                // target direction.
                double percent = 1 - (aiTimer / aiTimerFull);
                float aimRot = ang + (float)Math.Sin(percent * Math.PI * 2) * 0.9f;
                entity.setTargetRotation(aimRot);

                // Only entities reporting EnemyShip fire; other entities just turn.
                if (entity.getEntityType() == EntityType.EnemyShip)
                {
                    entityShip.fire();
                }
            }
        }
    }
}
