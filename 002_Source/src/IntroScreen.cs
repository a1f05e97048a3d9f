/*
 * Shows the logo full-screen, fading it with the screen's TransitionAlpha, and starts exiting by
 * itself once stayAlive runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Ikaroids
{
    class IntroScreen : GameScreen
    {
        Texture2D introTexture;
        TimeSpan stayAlive;

        public IntroScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            // Update counts stayAlive down from the first update, so it overlaps the one-second
            // fade-in; once it drops below zero, ExitScreen starts the one-second fade-out.
            stayAlive = TimeSpan.FromSeconds(2.0);
        }

        public override void LoadContent()
        {
            this.introTexture = this.ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/logo");

            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // NonPremultiplied blending lets the color's alpha fade the logo over whatever is
            // drawn beneath it.
            this.ScreenManager.SpriteBatch.Draw(introTexture, Vector2.Zero, new Color(Color.White, TransitionAlpha));

            this.ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            stayAlive -= gameTime.ElapsedGameTime;

            if (stayAlive.TotalMilliseconds < 0)
            {
                ExitScreen();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
