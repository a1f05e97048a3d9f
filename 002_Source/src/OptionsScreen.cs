/*
 * Options menu where player 1 adjusts effects volume, music volume, music on/off and controller
 * vibration. LoadContent builds a five-item menu and four value labels inside one UICollection.
 * HandleInput passes input to that collection first, then applies left/right presses to whichever
 * item is selected, writing straight into parameters.gameOptions and refreshing the matching
 * label. Changes apply in memory at once, and saveGameOptions runs when the screen is left with B,
 * Start, or A on Save Options. LoadContent must run before HandleInput or Draw, because it creates
 * the menu, labels and sounds they use.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class OptionsScreen : GameScreen
    {
        SpriteFont headerFont;
        Texture2D txBackground;
        Sprite title;
        Vector2 titlePosition;
        GameParameters parameters;
        /// <summary>
        /// Holds the menu and the labels, so a single HandleInput, Update and Draw call reaches all
        /// of them.
        /// </summary>
        UICollection uiCollection;

        SpriteBatch spriteBatch;

        /// <summary>
        /// Kept as its own field so HandleInput can read SelectedID, which decides which setting
        /// left/right presses change.
        /// </summary>
        UIMenuBasic basicMenu;

        SoundEffect menuMove;
        SoundEffect menuSelect;

        /// <summary>
        /// Value labels drawn beside the first four menu items; HandleInput rewrites their Text
        /// each time a setting changes.
        /// </summary>
        UILabel labelEffectsVolume;
        UILabel labelMusicVolume;
        UILabel labelMusicEnabled;
        UILabel labelVibrationEnabled;

        /// <summary>
        /// Restarted from this screen when music is switched back on.
        /// </summary>
        Song menuSong;

        public OptionsScreen(GameParameters parameters)
        {
            this.parameters = parameters;
            this.uiCollection = new UICollection();

            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // Load UI stuff...
            spriteBatch = ScreenManager.SpriteBatch;
            txBackground = parameters.game.Content.Load<Texture2D>("gfx/menu/survival/bg");
            title = new Sprite(parameters.game.Content.Load<Texture2D>("gfx/menu/options/title"), 1);
            titlePosition = new Vector2(640, 140);

            headerFont = this.parameters.game.Content.Load<SpriteFont>("fonts/header1");
            menuSong = ScreenManager.Game.Content.Load<Song>("music/menu/mainmenu");
            menuMove = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep01");
            menuSelect = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep02");

            // Items are identified by the numbers 1 to 5 given here, and HandleInput compares
            // these numbers with SelectedID. Renumbering an item means changing its matching
            // branch too.
            basicMenu = new UIMenuBasic(ScreenManager.Font, new Vector2(420, 305), Color.White, Color.Orange);
            basicMenu.addMenuItem(new UIMenuItem(1, "Sound Effects Volume:"));
            basicMenu.addMenuItem(new UIMenuItem(2, "Game Music Volume:"));
            basicMenu.addMenuItem(new UIMenuItem(3, "Play Game Music:"));
            basicMenu.addMenuItem(new UIMenuItem(4, "Vibrate Controllers:"));
            basicMenu.addMenuItem(new UIMenuItem(5, "Save Options"));
            uiCollection.AddComponent(basicMenu);

            // Labels start from the current in-memory option values. Their y positions step by 40
            // pixels, from 330 to 450, and MiddleLeft anchoring lines the values up on their left
            // edge at x 800.
            labelEffectsVolume = new UILabel(ScreenManager.Font, volumeToString(parameters.gameOptions.effectsVolume), new Vector2(800, 330), Color.White, UIHotSpot.MiddleLeft);
            labelMusicVolume = new UILabel(ScreenManager.Font, volumeToString(parameters.gameOptions.musicVolume), new Vector2(800, 370), Color.White, UIHotSpot.MiddleLeft);
            labelMusicEnabled = new UILabel(ScreenManager.Font, (parameters.gameOptions.playMusic ? "Yes" : "No"), new Vector2(800, 410), Color.White, UIHotSpot.MiddleLeft);
            labelVibrationEnabled = new UILabel(ScreenManager.Font, (parameters.gameOptions.vibratePads ? "Yes" : "No"), new Vector2(800, 450), Color.White, UIHotSpot.MiddleLeft);

            uiCollection.AddComponent(labelEffectsVolume);
            uiCollection.AddComponent(labelMusicVolume);
            uiCollection.AddComponent(labelMusicEnabled);
            uiCollection.AddComponent(labelVibrationEnabled);
            
            base.LoadContent();
        }

        public override void HandleInput(InputState input)
        {
            // Only player 1's controller drives the left/right changes and the exit buttons.
            PlayerIndex index = parameters.playerParameters[0].controller; // Player 1's controller.

            // The collection sees this input before the branches below read basicMenu.SelectedID.
            uiCollection.HandleInput(input);

            // Check if canceled - save and leave...
            if (input.IsNewButtonPress(Buttons.B, parameters.playerParameters[0].controller) ||
                input.IsNewButtonPress(Buttons.Start, parameters.playerParameters[0].controller))
            {
                // Both ways of leaving call saveGameOptions before ExitScreen, so changes made
                // here are written out whichever exit is used.
                menuSelect.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                parameters.saveGameOptions();
                ExitScreen();
            }

            // Volumes move in steps of 0.1 and are clamped to the range 0..1. The bleep plays
            // before the change, so it is heard at the old effects volume.
            if (basicMenu.SelectedID == 1)
            {
                if (input.IsNewButtonPress(Buttons.DPadRight, index) ||
                    input.IsNewButtonPress(Buttons.LeftThumbstickRight, index))
                {
                    menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    parameters.gameOptions.effectsVolume += 0.1f;

                    if (parameters.gameOptions.effectsVolume > 1)
                        parameters.gameOptions.effectsVolume = 1;

                    labelEffectsVolume.Text = volumeToString(parameters.gameOptions.effectsVolume);
                }
                if (input.IsNewButtonPress(Buttons.DPadLeft, index) ||
                         input.IsNewButtonPress(Buttons.LeftThumbstickLeft, index))
                {
                    menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    parameters.gameOptions.effectsVolume -= 0.1f;

                    if (parameters.gameOptions.effectsVolume < 0)
                        parameters.gameOptions.effectsVolume = 0;

                    labelEffectsVolume.Text = volumeToString(parameters.gameOptions.effectsVolume);
                }
            }

            // Music volume is pushed to MediaPlayer.Volume right away, so a song that is already
            // playing changes loudness while the player adjusts it.
            if (basicMenu.SelectedID == 2)
            {
                if (input.IsNewButtonPress(Buttons.DPadRight, index) ||
                    input.IsNewButtonPress(Buttons.LeftThumbstickRight, index))
                {
                    menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    parameters.gameOptions.musicVolume += 0.1f;

                    if (parameters.gameOptions.musicVolume > 1)
                        parameters.gameOptions.musicVolume = 1;

                    MediaPlayer.Volume = parameters.gameOptions.musicVolume;
                    labelMusicVolume.Text = volumeToString(parameters.gameOptions.musicVolume);
                }
                if (input.IsNewButtonPress(Buttons.DPadLeft, index) ||
                         input.IsNewButtonPress(Buttons.LeftThumbstickLeft, index))
                {
                    menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    parameters.gameOptions.musicVolume -= 0.1f;

                    if (parameters.gameOptions.musicVolume < 0)
                        parameters.gameOptions.musicVolume = 0;

                    MediaPlayer.Volume = parameters.gameOptions.musicVolume;
                    labelMusicVolume.Text = volumeToString(parameters.gameOptions.musicVolume);
                }
            }

            if (basicMenu.SelectedID == 3)
            {
                // Any left or right press toggles the yes/no options, because each has only two
                // states.
                if (input.IsNewButtonPress(Buttons.DPadRight, index) ||
                         input.IsNewButtonPress(Buttons.DPadLeft, index) ||
                         input.IsNewButtonPress(Buttons.LeftThumbstickRight, index) ||
                         input.IsNewButtonPress(Buttons.LeftThumbstickLeft, index))
                {
                    menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    parameters.gameOptions.playMusic = !parameters.gameOptions.playMusic;
                    labelMusicEnabled.Text = (parameters.gameOptions.playMusic ? "Yes" : "No");

                    // Play or stop the music...
                    if (parameters.gameOptions.playMusic)
                    {
                        // The volume is applied again before Play, so the restarted song uses the
                        // current setting.
                        MediaPlayer.Volume = parameters.gameOptions.musicVolume;
                        MediaPlayer.Play(menuSong);
                    }
                    else
                    {
                        // MediaPlayer.GameHasControl is false when the user is playing their own
                        // music, and in that case the game leaves playback alone.
                        if (MediaPlayer.GameHasControl)
                            MediaPlayer.Stop();
                    }
                }
            }

            if (basicMenu.SelectedID == 4)
            {
                if (input.IsNewButtonPress(Buttons.DPadRight, index) ||
                         input.IsNewButtonPress(Buttons.DPadLeft, index) ||
                         input.IsNewButtonPress(Buttons.LeftThumbstickRight, index) ||
                         input.IsNewButtonPress(Buttons.LeftThumbstickLeft, index))
                {
                    menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    // Only the stored flag and its label change here; nothing vibrates on this
                    // screen.
                    parameters.gameOptions.vibratePads = !parameters.gameOptions.vibratePads;
                    labelVibrationEnabled.Text = (parameters.gameOptions.vibratePads ? "Yes" : "No");
                }
            }

            if (basicMenu.SelectedID == 5)
            {
                // Confirming Save Options with A does the same save-and-exit as B or Start.
                if (input.IsNewButtonPress(Buttons.A, parameters.playerParameters[0].controller))
                {
                    menuSelect.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center...
                    parameters.saveGameOptions();
                    ExitScreen();
                }
            }

            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes the frame time on to the menu and labels held in the collection.
            uiCollection.Update(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // NonPremultiplied blending draws textures with straight alpha. The background is
            // drawn first so that everything after it appears on top.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(txBackground, Vector2.Zero, Color.White);

            title.draw(spriteBatch, titlePosition);
            uiCollection.Draw(spriteBatch, gameTime);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Shows a volume from 0 to 1 as a whole-ten percentage. For example, after several 0.1f
        /// steps the float can be a little off 0.7; Math.Round of about 7.0000005 gives 7, times 10
        /// gives 70, shown as "70%", which hides the float drift.
        /// </summary>
        public string volumeToString(float value)
        {
            return (Math.Round(value * 10) * 10) + "%";
        }
    }
}
