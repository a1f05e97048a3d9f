/*
 * Text label drawn around a hotspot: the constructor turns a UIHotSpot into an origin measured
 * from the text's size. Draw passes that origin together with position, so the chosen point of the
 * text lands on position. Changing Text rescales the origin to keep the same hotspot, and an
 * optional black shadow is drawn first, offset down and right.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Ikaroids
{
    class UILabel : UIBase
    {
        private SpriteFont font;
        private String text;
        private Vector2 position;
        private Vector2 shadowPosition;
        private Vector2 origin;
        private float scale;
        private float rotation;
        private Color color;

        private int shadowDistance;

        public String Text
        {
            get { return text; }
            set
            {
                // keep the hotspot: the origin stays the same share of the text's size
                Vector2 oldSize = font.MeasureString(text);
                text = value;
                Vector2 newSize = font.MeasureString(text);
                // Each origin component is scaled by new size over old size. For example, a Middle
                // label of 100x20 with origin (50,10) that changes to text of 60x20 gets origin
                // (30,10). A zero old size gives 0, pinning that axis to the left or top edge.
                origin = new Vector2(oldSize.X > 0 ? origin.X * newSize.X / oldSize.X : 0, oldSize.Y > 0 ? origin.Y * newSize.Y / oldSize.Y : 0);
            }
        }


        /// <summary>
        /// This constructor overwrites the hotspot to UIHotSpot.TopLeft
        /// </summary>
        /// <param name="font">Label font</param>
        /// <param name="label">Text of the label</param>
        /// <param name="position">Position the label should be at. This is the hot spot position</param>
        /// <param name="color">Color of the label text</param>
        public UILabel(SpriteFont font, String label, Vector2 position, Color color)
            : this(font, label, position, color, UIHotSpot.TopLeft)
        {
        }

        /// <summary>
        /// The origin is computed here once from the initial text; later text changes adjust it
        /// through the Text setter.
        /// </summary>
        public UILabel(SpriteFont font, String label, Vector2 position, Color color, UIHotSpot hotSpot)
        {
            this.font = font;
            text = label;
            this.position = position;
            this.scale = 1.0f;
            this.rotation = 0.0f;
            this.shadowDistance = 0;
            this.color = color;

            Vector2 boundingBox = font.MeasureString(label);
            // Any hotspot value not listed leaves origin at its default zero, the same as TopLeft.
            switch(hotSpot)
            {
                case UIHotSpot.TopLeft:
                    this.origin = Vector2.Zero;
                    break;
                case UIHotSpot.TopMiddle:
                    this.origin = new Vector2(boundingBox.X / 2, 0);
                    break;
                case UIHotSpot.TopRight:
                    this.origin = new Vector2(boundingBox.X, 0);
                    break;
                case UIHotSpot.MiddleLeft:
                    this.origin = new Vector2(0, boundingBox.Y / 2);
                    break;
                case UIHotSpot.Middle:
                    this.origin = new Vector2(boundingBox.X / 2, boundingBox.Y / 2);
                    break;
                case UIHotSpot.MiddleRight:
                    this.origin = new Vector2(boundingBox.X, boundingBox.Y / 2);
                    break;
                case UIHotSpot.BottomLeft:
                    this.origin = new Vector2(0, boundingBox.Y);
                    break;
                case UIHotSpot.BottomMiddle:
                    this.origin = new Vector2(boundingBox.X / 2, boundingBox.Y);
                    break;
                case UIHotSpot.BottomRight:
                    this.origin = new Vector2(boundingBox.X, boundingBox.Y);
                    break;
            }
        }

        /// <summary>
        /// Draws the label to the screen
        /// </summary>
        /// <param name="spriteBatch">The sprite batch that everyone shares</param>
        /// <param name="gameTime">Time since game was last called</param>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (shadowDistance > 0)
            {
                // The shadow is drawn first so the main text, drawn next at position, sits over
                // it; with the constructor's shadowDistance of 0, only the main text is drawn.
                shadowPosition = new Vector2(position.X + shadowDistance, position.Y + shadowDistance);
                spriteBatch.DrawString(font, text, shadowPosition, Color.Black, rotation, origin, scale, SpriteEffects.None, 0);
            }
            // The origin is in unscaled text units, so setScale and rotation pivot around the
            // hotspot and keep it at position.
            spriteBatch.DrawString(font, text, position, color, rotation, origin, scale, SpriteEffects.None, 0);
        }

        public void setColor(Color value)
        {
            color = value;
        }

        public void setScale(float value)
        {
            scale = value;
        }
    }
}
