/*
 * Spins an entity and shrinks its scale linearly from its starting scale to zero over a duration.
 * Once the duration has passed, it sets the scale to zero and marks the entity for garbage.
 */
namespace Ikaroids
{
    /// <summary>
    /// Behaviour that shrinks an entity to being removed
    /// </summary>
    class BehaviourShrinkAndGarbage : BaseBehaviour
    {
        float originalScale;
        double duration;

        public BehaviourShrinkAndGarbage(Entity e, double duration)
            : base(e)
        {
            e.setMass(1);

            originalScale = e.getScale();
            this.duration = duration;

            timer = 0;

            // A zero or negative duration is replaced by 0.1 seconds, so the scale ratio below
            // never divides by zero.
            if (duration <= 0)
            {
                this.duration = 0.10f;
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The timer counts up in game seconds, and the first update after it passes duration
            // ends the behaviour.
            timer += gameTime.ElapsedGameTime.TotalSeconds;

            //scale down 
            if (timer > duration)
            {
                //End of behavior
                entity.setScale(0);
                entity.shouldGarbage();
            }

            else
            {
                float theta = entity.getRotation() + 10.0f * (float)gameTime.ElapsedGameTime.TotalSeconds;

                entity.setRotation(theta);
                entity.setTargetRotation(theta);

                if (duration == 0)
                {
                    duration = 0.10f;
                }

                // Example: an original scale of 2, a duration of 0.5 and a timer of 0.125 give a
                // ratio of 0.75 and a scale of 1.5.
                double ratio = 1.0 - timer / duration;

                entity.setScale((float)(originalScale * ratio));
            }

            base.Update(gameTime);
        }
    }
}
