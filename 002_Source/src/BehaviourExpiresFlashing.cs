/*
 * Counts down an entity's lifetime, then makes it blink for a fade period before marking it for
 * garbage collection. Once the life reaches zero, the first such frame records each sprite's
 * colour and sets the fading flag. Later frames drain the fade time, and visibility follows the
 * manager's level timer until the fade time is spent too.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class BehaviourExpiresFlashing : BaseBehaviour
    {
        /// <summary>
        /// Seconds left before blinking starts. It keeps falling every frame, so getRemainingLife
        /// returns negative values once blinking has begun.
        /// </summary>
        protected double lifeTime;
        protected double fadeTime;
        protected double startingFadeTime;
        public bool isFading;
        protected List<Color> originalColors;

        public double getRemainingLife()
        {
            return lifeTime;
        }

        public BehaviourExpiresFlashing(Entity e, double life)
            : base(e)
        {
            lifeTime = life;
            fadeTime = 1;
            startingFadeTime = 1;
            isFading = false;
            originalColors = new List<Color>();
        }

        public BehaviourExpiresFlashing(Entity e, double life, double fade)
            : base(e)
        {
            lifeTime = life;
            startingFadeTime = fade;
            fadeTime = fade;
            isFading = false;
            originalColors = new List<Color>();
        }

        public override void Update(GameTime gameTime)
        {

            lifeTime -= gameTime.ElapsedGameTime.TotalSeconds;

            if (lifeTime <= 0)
            {
                if (fadeTime <= 0)
                {
                    entity.shouldGarbage();
                }
                else
                {

                    if (isFading == false)
                    {
                        for (int i = 0; i < entity.getSpriteCount(); i++)
                        {
                            originalColors.Add(entity.getSpriteAt(i).getColor());
                        }
                        isFading = true;
                    }
                    else
                    {
                        fadeTime -= gameTime.ElapsedGameTime.TotalSeconds;
                    }

                    // The level timer times ten, truncated, changes parity every 0.1 s, so the
                    // entity shows on odd tenths and hides on even ones; e.g. 3.14 s gives 31,
                    // which is drawn.
                    if ((int)(entity.getManager().parameters.levelTimer * 10) % 2 == 1)
                    {
                        entity.setShouldDraw(true);
                    }
                    else
                    {
                        entity.setShouldDraw(false);
                    }
                }
            }

            base.Update(gameTime);
        }
    }
}
