/*
 * Holds the shared state of one background layer: position, scale, tint and parallax distance,
 * each with a setter. Draw is empty here, so a layer draws nothing unless a subclass overrides it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids {
    /// <summary>
    /// Each layer of a background
    /// </summary>
    class BackgroundLayer {
        protected float scale = 1.0f;
        protected Color drawColor = Color.White;
        protected Vector2 position;
        protected float parallaxDistance = 1.0f;

        public BackgroundLayer() { }

        /// <summary>
        /// Copies X and Y into the existing position field rather than replacing the field.
        /// </summary>
        public void setPosition(Vector2 value) {
            this.position.X = value.X;
            this.position.Y = value.Y;
        }

        public void setScale(float value) {
            this.scale = value;
        }

        public void setColor(Color value) {
            this.drawColor = value;
        }

        public float getParallaxDistance() {
            return this.parallaxDistance;
        }

        public void setParallaxDistance(float p) {
            this.parallaxDistance = p;
        }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime, Camera2D camera) {
        }
    }
}
