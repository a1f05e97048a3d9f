/*
 * Entity that draws a points string as text with a gray shadow under white text. It holds a blank
 * sprite, and Draw takes its text scale and alpha from that sprite. The constructor also attaches
 * a BehaviourExpires with arguments 0.5 and 1.0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class FXPoints : Entity
    {
        string displayValue = "";

        SpriteFont font;

        Color shadowColor, textColor;

        public FXPoints(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/textures/blank"),1));
            if (initParams.isParameterSet("points") == true)
            {
                displayValue = initParams.getParameterAsString("points");
                // Strings longer than 10 characters, such as an 11-digit value, are drawn at three
                // quarters scale.
                if (displayValue.Length > 10)
                {
                    spriteList[0].setScale(0.75f);
                }
            }

            font = manager.parameters.game.Content.Load<SpriteFont>("fonts/score");
            shadowColor = new Color(Color.Gray, 0.75f);
            textColor = new Color(Color.White, 0.75f);

            behaviours.Add(new BehaviourExpires(this, 0.5, 1.0));
        }

        public override void update(GameTime gameTime)
        {
            base.update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The shadow is drawn first, and the white text 2 pixels up and left covers it. In
            // both calls the sprite's alpha byte replaces the colour's alpha.
            spriteBatch.DrawString(font, displayValue, position, new Color(shadowColor, spriteList[0].getColor().A), 0.0f, Vector2.Zero, spriteList[0].getScale(), SpriteEffects.None, 0);
            spriteBatch.DrawString(font, displayValue, new Vector2(position.X - 2, position.Y - 2), new Color(textColor, spriteList[0].getColor().A), 0.0f, Vector2.Zero, spriteList[0].getScale(), SpriteEffects.None, 0);
        }
    }
}
