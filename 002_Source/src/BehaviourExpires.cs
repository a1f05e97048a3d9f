/*
 * Behaviour that counts an entity's life down in game seconds. When the life runs out, it either
 * marks the entity for garbage at once or first fades the alpha of all the entity's sprites to
 * zero over the fade time. On entering the fade it records each sprite's colour, so the alpha is
 * always scaled from the original value rather than compounded frame by frame. The one-argument
 * constructor leaves the fade time at 0, so the entity is garbaged as soon as its life ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Ikaroids;

namespace Ikaroids {
    class BehaviourExpires: BaseBehaviour {
        protected double lifeTime;
        protected double fadeTime;
        protected double startingFadeTime;

        public bool isFading;

        protected List<Color> originalColors;

        public double getRemainingLife() {
            return lifeTime;
        }

        public BehaviourExpires(Entity e, double life) : base(e) {
            this.lifeTime = life;
            this.fadeTime = 0;
            this.startingFadeTime = 0;
            this.isFading = false;
            this.originalColors = new List<Color>();
        }

        public BehaviourExpires(Entity e, double life, double fade) : base(e) {
            this.lifeTime = life;
            this.startingFadeTime = fade;
            this.fadeTime = fade;
            this.isFading = false;
            this.originalColors = new List<Color>();
        }

        public override void Update(GameTime gameTime) {
            this.lifeTime -= gameTime.ElapsedGameTime.TotalSeconds;

            // Fade if we're in that stage.
            if (this.lifeTime <= 0d) {
                if (this.fadeTime <= 0d) {
                    entity.shouldGarbage();
                }
                else {
                    // The first fading frame only captures the colours and does not reduce
                    // fadeTime; later frames count it down. Once fadeTime reaches zero or below,
                    // the next Update garbages the entity. The captured list is indexed by sprite
                    // position, so the sprite count must not grow after the capture.
                    if (!this.isFading) {
                        for (int i = 0; i < entity.getSpriteCount(); i++) {
                            this.originalColors.Add(entity.getSpriteAt(i).getColor());
                        }
                        this.isFading = true;
                    }
                    else {
                        fadeTime -= gameTime.ElapsedGameTime.TotalSeconds;
                    }

                    double alpha;
                    if (startingFadeTime > 0d) {
                        alpha = fadeTime / this.startingFadeTime;
                    }
                    else {
                        alpha = 0d;
                    }

                    // fadeTime can drop below zero on the last frame, and this clamp keeps alpha
                    // at 0 instead. Example: a 2 s fade with 0.5 s left gives alpha 0.25, so an
                    // original alpha of 255 becomes (byte)63.75 = 63.
                    alpha = Math.Max(alpha, 0d);

                    for (int i = 0; i < entity.getSpriteCount(); i++) {
                        byte calcAlpha = (byte)(originalColors[i].A * alpha);
                        Color col = new Color(originalColors[i].R, originalColors[i].G, originalColors[i].B, calcAlpha);
                        entity.getSpriteAt(i).setColor(col);
                    }
                }
            }

            base.Update(gameTime);
        }
    }
}
