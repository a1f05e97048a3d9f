/*
 * Plays the ending music and scrolls a tall text image up across the menu background. When the
 * scroll ends, it swaps to a congratulations image and a continue tip that lets the player leave.
 * Update drives the scroll from elapsed time. Draw and HandleInput both compare scrollingProgress
 * with scrollingTotalTime to decide between scrolling and the end state. Everything drawn is faded
 * by the screen's transition alpha.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids {
    class CampaignEndScreen : GameScreen {

        // how long do we have to scroll the rolling text
        private double scrollingTotalTime;
        /// <summary>
        /// Seconds scrolled so far. It keeps growing past scrollingTotalTime, and that is what
        /// switches Draw and HandleInput into the end state.
        /// </summary>
        private double scrollingProgress;

        private GameParameters parameters;
        private Texture2D txBackground;
        private Sprite textSprite;
        private Sprite tipContinue;
        private Sprite congratulations;
        private float startingY;
        private float finishingY;
        private Vector2 textSpritePosition;
        private Song endGameSong;

        /// <summary>
        /// Creates the campaign end screen.
        /// </summary>
        /// <param name="parameters"></param>
        public CampaignEndScreen(GameParameters parameters) {

            this.parameters = parameters;


            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(1.0);

            // The scroll always lasts 45 seconds whatever the text image's height, so a taller
            // image scrolls faster.
            this.scrollingProgress = 0.00;
            this.scrollingTotalTime = 45.00;

        }

        public override void LoadContent() {
            this.txBackground = this.ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/survival/bg");
            this.congratulations = new Sprite(this.ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/ending/congratulations"), 1);
            this.tipContinue = new Sprite(this.ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/a-continue"), 1);
            this.textSprite = new Sprite(this.ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/ending/text"), 1);
            this.textSprite.setSpriteOrigin(new Vector2(this.textSprite.getWidth() / 2, 0));
            // Text starts below the bottom edge at 750 and finishes one image height above zero,
            // fully off-screen. The origin set above centres it horizontally on x.
            this.startingY = 750;
            this.finishingY = -this.textSprite.getHeight();

            this.textSpritePosition = new Vector2(0, this.startingY);

            this.endGameSong = this.ScreenManager.Game.Content.Load<Song>("music/menu/ending");

            // Music only starts when the player's options allow it, at their chosen volume.
            if (this.parameters.gameOptions.playMusic) {
                MediaPlayer.Volume = this.parameters.gameOptions.musicVolume;
                MediaPlayer.Play(this.endGameSong);
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {

            // Scrolling only advances once the screen has finished transitioning on.
            if (this.TransitionPosition == 0) {
                // Guards the division below against a zero total.
                if (this.scrollingTotalTime == 0) this.scrollingTotalTime = 0.001f;
                this.scrollingProgress += gameTime.ElapsedGameTime.TotalSeconds;
                double progress = this.scrollingProgress / this.scrollingTotalTime;

                float difference = this.startingY - this.finishingY;

                // Linear interpolation. For an image 1250 high the span is 750 - (-1250) = 2000;
                // after 22.5 of 45 seconds progress is 0.5, so y = 750 - 1000 = -250. x stays at
                // 640.
                this.textSpritePosition = new Vector2(640, this.startingY - difference * (float)progress);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input) {

            // Exit is accepted only after the scroll has run its full time. IsExiting keeps
            // repeated presses from calling ExitScreen again during the fade-out.
            if (!this.IsExiting && this.scrollingProgress > this.scrollingTotalTime && input.MenuSelect) {
                this.ExitScreen();
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime) {

            Color color = new Microsoft.Xna.Framework.Color(Microsoft.Xna.Framework.Color.White, this.TransitionAlpha);

            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(this.txBackground, Vector2.Zero, color);

            // Once progress passes the total time, the text is hidden for good and the
            // congratulations and continue prompt take its place.
            if (this.scrollingProgress < this.scrollingTotalTime) {
                this.textSprite.setColor(color);
                this.textSprite.draw(spriteBatch, this.textSpritePosition);
            } else {
                this.congratulations.setColor(color);
                this.congratulations.draw(spriteBatch, new Vector2(640, 280));

                this.tipContinue.setColor(color);
                this.tipContinue.draw(spriteBatch, new Vector2(640, 660));
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

    }
}
