using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// Base AI for one entity. It keeps a target player that is re-evaluated every
    /// aiTargetUpdateTime seconds, and subclasses call base.Update first so targetEntity is
    /// current.
    /// </summary>
    class BaseAIPackage
    {
        protected Entity entity;
        protected bool finished;
        protected Entity targetEntity;
        protected double aiTimer;
        protected double aiVisualRangeSquared;
        protected double aiTimerFull = 3.0;
        protected double aiVisualRange = 80.0 * 60;
        protected double aiAggression = 0.5; // affects firing rate, known as opAggression on enemies, unused here
        protected double aiAttackDelay = 0.5;  // affects initiatives to attack, unused here
        protected double aiSpecialAttacks = 0.1; // likelihood of using a special weapon, unused here
        protected double aiSwitchTarget = 1.0; // units change target if the current one is lost .. 0 means maintain one until destroyed
        protected double aiTargetUpdateTime = 1.0; // constant time at which updateTarget is checked
        protected double aiTargetTimer;

        public bool isFinished() { return finished; }
        public Entity getTargetEntity() { return targetEntity; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="entity">which entity this is assigned to</param>
        public BaseAIPackage(Entity entity)
        {
            this.entity = entity;

            // Squared once here, 4800 squared is 23,040,000, so range checks skip a square root.
            // Changing aiVisualRange after this constructor does not update it.
            aiVisualRangeSquared = aiVisualRange * aiVisualRange;
        }

        /// <summary>
        /// update method that makes this object do everything
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void Update(GameTime gameTime)
        {
            updateTarget(gameTime);
        }

        protected void updateTarget(GameTime gameTime)
        {
            aiTargetTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            if (aiTargetTimer < 0)
            {
                aiTargetTimer = aiTargetUpdateTime;

                // run probability test that this gets updated
                if (entity.getManager().getRandom().NextDouble() < aiSwitchTarget || targetEntity == null)
                {
                    BasePlayerShip p = findNearestPlayer();

                    // check if target is within our visual range
                    Vector2 v = p.getPosition() - entity.getPosition();
                    // A player beyond visual range clears the target, so subclasses stop acting on
                    // it.
                    if (v.LengthSquared() < aiVisualRangeSquared)
                    {
                        targetEntity = p;
                    }
                    else
                    {
                        targetEntity = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the nearest player ship whose getShouldDraw is true, or a random player ship if
        /// none is. There must be at least one player ship.
        /// </summary>
        protected BasePlayerShip findNearestPlayer()
        {
            int target = -1;
            float closest = 10000000000.0f;

            // try to find nearest player
            for (int i = 0; i < entity.getManager().entityByType[(int)EntityType.PlayerShip].Count; i++)
            {
                BasePlayerShip testTarget = (BasePlayerShip)entity.getManager().entityByType[(int)EntityType.PlayerShip][i];
                Vector2 v = testTarget.getPosition() - entity.getPosition();

                if (testTarget.getShouldDraw())
                {
                    // The first drawable candidate seeds closest, so the large starting value
                    // never decides the result.
                    if (target < 0)
                    {
                        target = i;
                        closest = v.LengthSquared();
                    }
                    else if (v.LengthSquared() < closest)
                    {
                        closest = v.LengthSquared();
                        target = i;
                    }
                }
            }

            // if failed to find player we pick a completely random one
            if (target == -1)
            {
                target = entity.getManager().getRandom().Next(0, entity.getManager().entityByType[(int)EntityType.PlayerShip].Count);
            }

            return (BasePlayerShip)entity.getManager().entityByType[(int)EntityType.PlayerShip][target];
        }
    }
}
