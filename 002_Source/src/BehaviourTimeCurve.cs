using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    /// <summary>
    /// A curve in which weights the global time. Used for slomo modifications.
    /// </summary>
    class BehaviourTimeCurve : BaseBehaviour
    {
        float moddedTime;
        float changeRate;
        double holdTime;

        /// <summary>
        /// Basic curve constructor.
        /// </summary>
        /// <param name="e">Entity the curve belongs to.</param>
        /// <param name="moddedTime">Target time multiplier. Ranges from 0.3 to 1.</param>
        /// <param name="changeRate">Factor of increase or decrease. Measured in % increase/decrease per second (def 0.5).</param>
        /// <param name="holdTime">Length of time to spent in the target time, in seconds (def 3).</param>
        public BehaviourTimeCurve(Entity e, float moddedTime, float changeRate, double holdTime)
            : base(e)
        {
            // Values at or below 0.30 become 0.30. There is no upper clamp here.
            if (moddedTime <= 0.30f)
            {
                this.moddedTime = 0.30f;
            }
            else
            {
                this.moddedTime = moddedTime;
            }
            this.changeRate = changeRate;
            this.holdTime = holdTime;
        }

        public override void Update(GameTime gameTime)
        {
            // The curve has three phases. First it ramps down until the multiplier reaches
            // moddedTime. Then holdTime counts down. Finally it ramps back up to 1.0.
            if (holdTime > 0)
            {
                if (entity.getManager().getWorld().getTimeMultiplier() > this.moddedTime)
                {
                    // The change is linear, at changeRate per elapsed second. With rate 0.5, going
                    // from 1.0 to 0.3 takes 1.4 seconds.
                    entity.getManager().getWorld().setTimeMultiplier(entity.getManager().getWorld().getTimeMultiplier() - changeRate * gameTime.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    // The hold only counts down once the target multiplier has been reached.
                    holdTime -= gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
            else
            {
                if (entity.getManager().getWorld().getTimeMultiplier() < 1.0)
                {
                    entity.getManager().getWorld().setTimeMultiplier(entity.getManager().getWorld().getTimeMultiplier() + changeRate * gameTime.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    // The multiplier is snapped to exactly 1.0 so any overshoot from the last step
                    // is dropped.
                    entity.getManager().getWorld().setTimeMultiplier(1.0);
                    finished = true;
                }
            }

            base.Update(gameTime);
        }

        public override void Remove()
        {
            // Removing the behaviour restores normal time at once, so an interrupted curve does
            // not leave the world slowed.
            this.holdTime = 0;
            entity.getManager().getWorld().setTimeMultiplier(1.0);
            finished = true;
            base.Remove();
        }
    }
}
