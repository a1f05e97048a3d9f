using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    /// <summary>
    /// The title screen, displayed before the actual game.
    /// </summary>
    class TitleScreen : GameScreen
    {
        //Textures
        Texture2D txBackground, txTitle, txPressStart;

        //Timing variables for toggling the "Press Start" image
        TimeSpan togglePressStart, flashingPeriod;
        bool showPressStart;

        //Positions on the screen we're drawing sprites at
        Vector2 titlePosition, titleOrigin, pressStartPosition, pressStartOrigin;

        //Flag to tell us if someone has pushed start
        bool pushedStart;

        //The rules we're going to forward to the next screen
        GameParameters rules;

        public TitleScreen() : base()
        {
            TransitionOnTime = TimeSpan.FromSeconds(2.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);

            //Set up the flash fields
            showPressStart = true;
            flashingPeriod = TimeSpan.FromSeconds(0.5);
            // The countdown starts at a full period, so the prompt stays visible for the first 0.5
            // s.
            togglePressStart = flashingPeriod;
        }

        public override void LoadContent()
        {
            //Initialize rules
            rules = new GameParameters((IkaroidsGame)ScreenManager.Game);

            //Load content
            txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/bg");
            txTitle = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/title");
            txPressStart = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/press_start");

            //Initialize Origins
            titleOrigin = new Vector2(txTitle.Width * 0.5f, txTitle.Height * 0.5f);
            // Centre origins make the drawn positions mark the centres of the images.
            pressStartOrigin = new Vector2(txPressStart.Width * 0.5f, txPressStart.Height * 0.5f);

            //Kill the song if it's playing
            if (MediaPlayer.GameHasControl) MediaPlayer.Stop();

            //Call the base to make sure we're loading any other content
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //Update our flashing timers
            togglePressStart -= gameTime.ElapsedGameTime;
            // The timer resets to a full period and drops any overshoot, so each on or off phase
            // lasts at least 0.5 s, a little longer at low frame rates.
            if (togglePressStart.TotalMilliseconds < 0)
            {
                showPressStart = !showPressStart;
                togglePressStart = flashingPeriod;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            //Only get input if it isn't exiting
            if (!IsExiting)
            {
                //See if any of the controllers pushed start
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    GamePadButtons buttons = input.CurrentGamePadStates[(int)i].Buttons;
                    if (buttons.Start == ButtonState.Pressed)
                    {
                        // Only a fresh press counts, so a Start still held from the previous
                        // screen does not trigger.
                        if (input.LastGamePadStates[(int)i].Buttons.Start != ButtonState.Pressed)
                        {
                            pushedStart = true;
                            // The pad that pressed Start becomes player one's controller. If
                            // several pads press in one frame, the highest index wins.
                            rules.playerParameters[0].controller = i;

                            //Show the sign-in if they're not signed in
                            if (Gamer.SignedInGamers[i] == null)
                            {
                                // Opens one sign-in pane, without requiring an online profile.
                                Guide.ShowSignIn(1, false);
                            }
                        }
                    }
                }

                //Game parameters
                if (pushedStart && Gamer.SignedInGamers[rules.playerParameters[0].controller] != null)
                {
                    // This is reached only once the chosen pad has a signed-in gamer, so the check
                    // repeats every frame while the sign-in guide is open.
                    this.ExitScreen();
                    this.ScreenManager.AddScreen(new StorageSelectorScreen(rules));
                }
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            //Set up the origin
            if (titlePosition.X == 0.0f)
            {
                // X == 0 means "not yet set". The title sits at 45% of the screen height and the
                // prompt at 55%, both centred horizontally.
                titlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 0.5f,
                    ScreenManager.GraphicsDevice.Viewport.Height * 0.45f);
                pressStartPosition = new Vector2(titlePosition.X,
                    ScreenManager.GraphicsDevice.Viewport.Height * 0.55f);
            }

            SpriteBatch sb = ScreenManager.SpriteBatch;
            // TransitionAlpha fades every sprite together, in over 2 s and out over 1 s.
            Color tmpColor = new Color(Color.White, TransitionAlpha);
            sb.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            sb.Draw(txBackground, Vector2.Zero, tmpColor);
            sb.Draw(txTitle, titlePosition, null, tmpColor, 0.0f, titleOrigin, 1.0f, SpriteEffects.None, 0.0f);
            if (showPressStart)
            {
                sb.Draw(txPressStart, pressStartPosition, null, tmpColor, 0.0f, pressStartOrigin, 1.0f, SpriteEffects.None, 0.0f);
            }
            sb.End();

            base.Draw(gameTime);
        }
    }
}
