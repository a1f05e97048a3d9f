/*
 * Draws one frame of a sprite sheet laid out as a single row of equal-width frames, with colour,
 * scale, depth and an optional chain of parent sprites. setFrame picks the source rectangle, and
 * updateAnimation steps frames on a timer set by setFramePerSecond. Offset positions are turned by
 * the sprite's facing, or by the parent's final rotation, and are added up recursively along the
 * parent chain. draw and getTransformMatrix use the same offset and rotation sums, so the matrix
 * maps frame-local points the way the texture is drawn. A default bounding square and a radius
 * kept in step with scale are also held here.
 */
namespace Ikaroids
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class Sprite
    {
        private Texture2D spriteSheet;
        private int frameWidth;
        private int frameHeight;
        private int frames;
        private int currentFrame;
        private double framesPerSecond;
        private double timeToNextFrame;
        private Rectangle sourceRectangle;
        private Vector2 origin;
        private float rotation;
        /// <summary>
        /// Unit vector kept in step with rotation only by setRotation. It starts at zero, so until
        /// setRotation is called a sprite without a parent gets no offset from offsetPosition.
        /// </summary>
        private Vector2 facing;
        private Vector2 offsetPosition;
        private float offsetRotation;
        public Sprite parentSprite;
        private float depth;
        private Color color;

        /// <summary>
        /// Depth values for SpriteBatch.Draw; they only affect the drawing order when the batch is
        /// begun with a depth-sorting mode.
        /// </summary>
        public const float SpriteLayerTop = 0.0f;
        public const float SpriteLayerOverEffects = 0.1f;
        public const float SpriteLayerPlayerShip = 0.2f;
        public const float SpriteLayerPlayerBullets = 0.3f;
        public const float SpriteLayerEnemyBullets = 0.4f;
        public const float SpriteLayerEnemyShip = 0.5f;
        public const float SpriteLayerPickups = 0.6f;
        public const float SpriteLayerOther = 0.8f;
        public const float SpriteLayerEnvironment = 0.9f;
        public const float SpriteLayerBackground = 1.0f;

        private float scale = 1.0f;
        private bool shouldDraw = true;
        private PrimitiveShape boundingShape;
        private float suggestedBoundingRadius;
        private bool ignoreInPhysicsCollisions = false;

        public Texture2D getSpriteSheet() { return spriteSheet; }
        public int getFrameCount() { return frames; }
        public int getCurrentFrame() { return currentFrame; }

        public void setOffsetPosition(Vector2 value) {
            offsetPosition.X = value.X;
            offsetPosition.Y = value.Y;
        }

        public void setOffsetRotation(float value) {
            offsetRotation = value;
        }
        public float getOffsetRotation() {
            return offsetRotation;
        }

        public void setParent(Sprite value) {
            parentSprite = value;
        }

        public void setDepth(float d) {
            depth = d;
        }
        public float getDepth() {
            return depth;
        }

        public void setColor(Color c) {
            color = c;
        }
        public Color getColor() {
            return color;
        }

        public void setShouldDraw(bool value) {
            shouldDraw = value;
        }

        public PrimitiveShape getBoundingShape() {
            return boundingShape;
        }

        public void setBoundingShape(PrimitiveShape shape) {
            boundingShape = shape;
        }

        public float getSuggestedBoundingRadius() {
            return suggestedBoundingRadius;
        }

        public bool shouldIgnoreInPhysicsCollisions() {
            return ignoreInPhysicsCollisions;
        }
        public void setShouldIgnoreInPhysicsCollisions(bool value) {
            ignoreInPhysicsCollisions = value;
        }

        public Sprite(Texture2D spriteSheet) : this(spriteSheet, 1) { }
        /// <summary>
        /// The default depth of 0.8 equals SpriteLayerOther.
        /// </summary>
        public Sprite(Texture2D spriteSheet, int frames) : this(spriteSheet, frames, 0.8f) { }
        public Sprite(Texture2D spriteSheet, int frames, float depth)
        {
            sourceRectangle = new Rectangle();
            origin = new Vector2();
            offsetPosition = new Vector2();
            facing = new Vector2();
            offsetRotation = 0;

            // A frame count below 1 becomes 1. Integer division means a 250-wide sheet with 3
            // frames gets 83-pixel frames, and the last column is never shown.
            if (frames < 1) { frames = 1; }
            this.spriteSheet = spriteSheet;
            this.frameHeight = spriteSheet.Height;
            this.frameWidth = spriteSheet.Width / frames;
            this.frames = frames;
            color = Color.White;
            this.depth = depth;

            framesPerSecond = 0;
            timeToNextFrame = 0;

            // Create a default bounding shape made up as a basic square slightly inside the sprite's frame.
            Vector2[] verts = {
                new Vector2(frameWidth * 0.1f, frameHeight * 0.1f),
                new Vector2(frameWidth * 0.9f, frameHeight * 0.1f),
                new Vector2(frameWidth * 0.9f, frameHeight * 0.9f),
                new Vector2(frameWidth * 0.1f, frameHeight * 0.9f)
            };

            boundingShape = new PrimitiveShape(verts);

            // default to sprite center
            origin.X = frameWidth * 0.5f;
            origin.Y = frameHeight * 0.5f;

            // Must come after frameWidth and frameHeight are set, because the source rectangle is
            // built from them.
            setFrame(0);
            calculateSuggestedBoundingRadius();
        }

        public void calculateSuggestedBoundingRadius() {
            // Calculates the suggested radius for a general bounding sphere to enclose the sprite.
            suggestedBoundingRadius = (frameWidth + frameHeight) / 3.5f * scale;
        }

        public void setFrame(int frame) {
            currentFrame = frame;
            // Frame n starts at x = n × frameWidth, and the row is always 0.
            sourceRectangle.X = frameWidth * frame;
            sourceRectangle.Y = 0;
            sourceRectangle.Width = frameWidth;
            sourceRectangle.Height = frameHeight;
        }

        public void advanceFrame() {
            // Wraps from the last frame back to frame 0.
            if (currentFrame + 1 < frames) {
                setFrame(currentFrame + 1);
            } else {
                setFrame(0);
            }
        }

        public void updateAnimation(GameTime gameTime) {
            if (framesPerSecond > 0) {
                timeToNextFrame -= gameTime.ElapsedGameTime.TotalSeconds;
                if (timeToNextFrame <= 0) {
                    // The timer is reset to a full period rather than carrying the overshoot, so
                    // at most one frame is advanced per Update.
                    timeToNextFrame = (1 / framesPerSecond);
                    advanceFrame();
                }
            }
        }

        public void setFramePerSecond(float fps) {
            // An fps of zero or less stops the animation and keeps the current frame.
            if (fps > 0) {
                framesPerSecond = fps;
                timeToNextFrame = (1 / fps);
            } else {
                framesPerSecond = 0;
                timeToNextFrame = 0;
            }
        }

        public void setSpriteOrigin(Vector2 origin) {
            this.origin.X = origin.X;
            this.origin.Y = origin.Y;
        }

        public void setRotation(float rot) {
            this.rotation = rot;
            this.facing = Util.RotationToVector2(rot);
        }

        public float getRotation() {
            return rotation;
        }

        public void setScale(float s) {
            this.scale = s;
            calculateSuggestedBoundingRadius();
        }

        public float getScale() {
            return scale;
        }

        public Vector2 getCalculatedOffsetPosition() {
            // calculate rotation factor
            Vector2 rotFactor;
            if (parentSprite == null) {
                rotFactor = facing;
            } else {
                rotFactor = Util.RotationToVector2(parentSprite.getCalculatedFinalRotation());
            }

            // calculate direction perpendicular to rotation factor
            Vector2 perp = new Vector2(rotFactor.Y, -rotFactor.X);

            // add rotation factor amounts
            Vector2 realOffsetPosition = rotFactor * offsetPosition.Y + perp * offsetPosition.X;

            // Parent offsets are added recursively, so the result sums every link up to the root.
            if (parentSprite != null) {
                realOffsetPosition += parentSprite.getCalculatedOffsetPosition();
            }

            return realOffsetPosition;
        }

        public float getCalculatedOffsetRotation() {
            float realOffsetRotation = 0.0f;

            // If there is a parent, use its realOffsetRotation plus this sprite's offsetRotation
            if (parentSprite != null) {
                // Sums offset rotations down the chain only. No sprite's own rotation is included;
                // draw adds this sprite's rotation separately.
                realOffsetRotation = offsetRotation + parentSprite.getCalculatedOffsetRotation();
            } else {
                realOffsetRotation = offsetRotation;
            }

            return realOffsetRotation;
        }

        public float getCalculatedFinalRotation() {
            float finalRotation = 0.0f;

            // If there is a parent, this sprite's final rotation is calculated with the parent's final rotation.  If not, uses its own rotation.
            if (parentSprite != null) {
                // With a parent, this sprite's own rotation is ignored here: only its
                // offsetRotation plus the parent's final rotation count.
                finalRotation = offsetRotation + parentSprite.getCalculatedFinalRotation();
            } else {
                finalRotation = rotation + offsetRotation;
            }

            return finalRotation;
        }

        public void draw(SpriteBatch spriteBatch, Vector2 position) {
            if (shouldDraw) {
                Vector2 realOffsetPosition = getCalculatedOffsetPosition();
                float realOffsetRotation = getCalculatedOffsetRotation();

                // The angle drawn is this sprite's own rotation plus the summed offset rotations,
                // and the position is the given point plus the summed offsets.
                spriteBatch.Draw(spriteSheet, position + realOffsetPosition, sourceRectangle, color, rotation + realOffsetRotation, origin, scale, SpriteEffects.None, depth);
            }
        }

        public int getWidth() {
            return frameWidth;
        }

        public int getHeight() {
            return frameHeight;
        }

        public Matrix getTransformMatrix(Vector2 position) {
            Vector2 realOffsetPosition = position + getCalculatedOffsetPosition();
            float realOffsetRotation = rotation + getCalculatedOffsetRotation();
            // Row-vector order, applied left to right: move the origin to zero, scale, rotate,
            // then move to the drawn position, matching SpriteBatch's use of origin, scale and
            // rotation in draw.
            return (Matrix.CreateTranslation(new Vector3(-origin, 0)) * Matrix.CreateScale(scale) * Matrix.CreateRotationZ(realOffsetRotation) * Matrix.CreateTranslation(new Vector3(realOffsetPosition, 0)));
        }
    }
}
