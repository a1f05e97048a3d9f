/*
 * Shows a full-screen credits image with a "continue" tip. Both fade in and out with the screen
 * transition, and the screen exits when menu-select input arrives.
 */
namespace Ikaroids
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class CreditsScreen : GameScreen
    {
        private Texture2D txBackground;
        private Sprite tipContinue;

        public CreditsScreen() {
            // One-second fades in both directions; the TransitionAlpha read in Draw ramps over
            // these spans.
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        public override void LoadContent() {
            txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/credits");

            tipContinue = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/a-continue"), 1);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input) {

            // The IsExiting guard keeps a select press during the off-transition from calling
            // ExitScreen a second time.
            if (!IsExiting) {
                if (input.MenuSelect) {
                    ExitScreen();
                }
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime) {
            // Only the alpha comes from TransitionAlpha, so the background and the tip fade
            // together with their own colours unchanged.
            Color screenColor = new Color(Color.White, TransitionAlpha);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // NonPremultiplied blending makes the alpha in screenColor act as plain transparency
            // on the textures.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(txBackground, Vector2.Zero, screenColor);

            tipContinue.setColor(screenColor);
            tipContinue.setScale(0.9f);
            // The sprite's default origin is its frame centre, so this point is where the centre
            // of the tip lands.
            tipContinue.draw(spriteBatch, new Vector2(640.0f, 645.0f));

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
