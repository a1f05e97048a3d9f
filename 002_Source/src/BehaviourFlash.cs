/*
 * Tints every sprite of an entity with a flash colour that fades back to the sprites' own colours
 * over a set time, can repeat, and puts the saved colours back when it ends. The constructor
 * captures the colours once, indexed like the entity's sprites. Update uses them for the blend on
 * each frame, and Remove uses them for the restore.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class BehaviourFlash : BaseBehaviour
    {
        private double duration;
        private List<Color> originalColors;
        private Color flashColor;
        private Vector4 flashColorV4;
        private int repeat;
        public BehaviourFlash(Entity e, Color color, double time, int repeat)
            : base(e)
        {
            bool alreadyHasBehaviour = false;

            for (int i = 0; i < e.getBehaviourCount(); i++)
            {
                if (e.getBehaviourAt(i).GetType() == typeof(BehaviourFlash))
                    alreadyHasBehaviour = true;
            }

            duration = time;
            this.timer = 0;
            this.flashColor = color;
            this.flashColorV4 = color.ToVector4();
            this.repeat = repeat;

            originalColors = new List<Color>();

            if (duration == 0)
                duration = 1;

            for (int i = 0; i < e.getSpriteCount(); i++)
            {                
                originalColors.Add(e.getSpriteAt(i).getColor());
            }

            // If the entity already carries a BehaviourFlash, this one is marked finished at once,
            // so flashes do not stack.
            if (alreadyHasBehaviour)
                this.finished = true;
        }

        public override void Update(GameTime gameTime)
        {
            timer += gameTime.ElapsedGameTime.TotalSeconds;

            if (duration == 0)
                duration = 0.1f;

            // This runs from 1 at the start to 0 at duration, so the blend moves from the flash
            // colour back to the original. With duration 0.5 and timer 0.25 the sprite sits
            // halfway between the two.
            float opacityPercent = 1 - (float)(timer / duration);

            for (int i = 0; i < entity.getSpriteCount(); i++)
            {
                Vector4 originalColor = originalColors[i].ToVector4();
                Vector4 diff = flashColorV4 - originalColor;
                entity.getSpriteAt(i).setColor(new Color(originalColor + opacityPercent * diff));
            }

            if (timer > duration)
            {
                // A repeat of 0 or 1 ends after one fade and a repeat of 3 after three fades,
                // because each pass restarts timer at 0. A negative count never reaches Remove.
                if (repeat > 0)
                {
                    repeat--;
                    timer = 0;
                }

                if (repeat == 0)
                {
                    this.Remove();
                }
            }
            base.Update(gameTime);
        }

        public override void Remove()
        {
            for (int i = 0; i < entity.getSpriteCount(); i++)
            {
                entity.getSpriteAt(i).setColor(originalColors[i]);
            }
            this.finished = true;
            base.Remove();
        }
    }
}
