/*
 * Menu screen that lists three campaign save slots, reading each slot's stored name when content
 * loads and showing an empty marker where the load fails. Up and down move an orange highlight
 * that wraps around the slots. A on an empty slot opens the on-screen keyboard, and Update later
 * collects the typed name, resets the persistent campaign progress and moves on to campaign
 * selection. A on a filled slot loads it and opens the campaign screen. Y asks for confirmation in
 * a message box whose callback deletes the slot, B returns to the main menu, and losing player
 * one's storage device hands over to storage selection.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    /// <summary>
    /// Screen that appears when the user decides to start a campaign game.
    /// 
    /// Allows the player to choose a save slot to begin or resume their progression.
    /// </summary>
    class SaveSlotScreen : GameScreen
    {
        Texture2D txBackground;

        Sprite saveSlotBg;
        Sprite saveSlotTitle;

        SoundEffect menuMove;

        Sprite tipSelect;
        Sprite tipMainMenu;
        Sprite tipDelete;

        GameParameters parameters;
        /// <summary>
        /// Set while the keyboard prompt is open; it stops A from starting a second prompt and
        /// tells Update to poll keyboardResult.
        /// </summary>
        bool isEnteringName;
        /// <summary>
        /// Handle of the pending keyboard prompt, meaningful only while isEnteringName is true.
        /// </summary>
        IAsyncResult keyboardResult;

        /// <summary>
        /// Required to hold the position of the three save slots on the screen.
        /// </summary>
        Vector2[] slotPositions;

        /// <summary>
        /// Required to hold values displayed on the three save slots.
        /// </summary>
        string[] slotText;

        /// <summary>
        /// Index into slotPositions and slotText of the highlighted slot, kept in the range 0 to 2
        /// by the wrap-around in HandleInput.
        /// </summary>
        int currentSelection;

        /// <summary>
        /// Slot positions start at zero and are filled in LoadContent once the viewport width is
        /// known. The texts start as the empty marker, which HandleInput compares against to choose
        /// between creating and loading a save.
        /// </summary>
        public SaveSlotScreen(GameParameters parameters)
        {
            this.parameters = parameters;
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            slotPositions = new Vector2[3];
            slotPositions[0] = Vector2.Zero;
            slotPositions[1] = Vector2.Zero;
            slotPositions[2] = Vector2.Zero;

            slotText = new string[3];
            slotText[0] = "-- EMPTY --";
            slotText[1] = "-- EMPTY --";
            slotText[2] = "-- EMPTY --";
        }

        public override void LoadContent()
        {
            Viewport viewport = ScreenManager.Game.GraphicsDevice.Viewport;

            txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/survival/bg");

            menuMove = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep01");

            saveSlotBg = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/save_slot_bg"), 1);
            saveSlotBg.setColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            saveSlotTitle = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/select_save_title"), 1);

            // Slots are centred horizontally and placed 140 pixels apart vertically, at 230, 370
            // and 510.
            slotPositions[0] = new Vector2(viewport.Width / 2, 230);
            slotPositions[1] = new Vector2(viewport.Width / 2, 370);
            slotPositions[2] = new Vector2(viewport.Width / 2, 510);

            tipSelect = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/a-select"), 1);
            tipMainMenu = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/b-main-menu"), 1);
            tipDelete = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/y-delete-data"), 1);

            for (int i = 0; i < slotText.Length; i++)
            {
                // Each slot index is tried in turn and, on success, its name is read from
                // parameters.persistent.saveName. The regex drops every character except letters,
                // digits, hyphen and space, ignoring case, so "Run #1!" is shown as "Run 1".
                if (parameters.loadPersistentParameters(parameters.persistent.players, i))
                {
                    // Filter significant data only - we need an alphanumeric name.
                    slotText[i] = Regex.Replace(parameters.persistent.saveName, @"[^abcdefghijklmnopqrstuvwxyz0123456789\- ]", "", RegexOptions.IgnoreCase);
                }
                else
                {
                    // A slot that fails to load shows the empty marker, which makes A offer a new
                    // save there.
                    slotText[i] = "-- EMPTY --";
                }
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Every so often - check we have our player 1 storage device. All saved game data is stored to player 1.
            if (parameters.playerParameters[0].storageDevice == null && !IsExiting)
            {
                // The IsExiting check stops later frames from queuing another storage selector
                // while this screen transitions off.
                ExitScreen();
                ScreenManager.AddScreen(new StorageSelectorScreen(parameters));
            }

            // The prompt is collected only after the guide has closed and the asynchronous call
            // has completed. isEnteringName is cleared first so the result is ended only once.
            if (isEnteringName && !Guide.IsVisible && keyboardResult.IsCompleted)
            {
                isEnteringName = false;
                string stringResult = Guide.EndShowKeyboardInput(keyboardResult);
                // A null result means the keyboard was cancelled. Nothing changes, and the player
                // can press A again.
                if (stringResult != null)
                {
                    // Filter out non-standard characters - we need a clean alphanumeric name.
                    stringResult = Regex.Replace(stringResult, @"[^abcdefghijklmnopqrstuvwxyz0123456789\- ]", "", RegexOptions.IgnoreCase);

                    // The empty marker survives the filter, because hyphens, spaces and letters
                    // are kept, so it is rejected explicitly to keep new saves distinguishable
                    // from empty slots. An input that filters down to nothing is ignored as well.
                    if (stringResult != null && stringResult.Length > 0 && stringResult != "-- EMPTY --")
                    {
                        parameters.saveSlot = currentSelection;
                        parameters.persistent.saveName = stringResult;
                        // Campaign results restart with a single entry under the key "s0101", and
                        // survival results restart empty, so the new save begins without progress
                        // from any earlier slot.
                        parameters.persistent.campaignLevelResults = new SerializableDictionary<string, LevelResult>();
                        parameters.persistent.campaignLevelResults.Add("s0101", new LevelResult(GameType.Campaign, 0, 0, 0.0, ""));

                        parameters.persistent.survivalLevelResults = new SerializableDictionary<string, LevelResult>();

                        ExitScreen();
                        ScreenManager.AddScreen(new CampaignSelectScreen(parameters));
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Only player one's controller drives this screen. Its current and previous pad states
            // are kept for the Y and A edge checks below.
            GamePadState gamepadStatePlayer1 = input.CurrentGamePadStates[(int)parameters.playerParameters[0].controller];
            GamePadState lastGamepadStatePlayer1 = input.LastGamePadStates[(int)parameters.playerParameters[0].controller];

            // No input allowed when guide is visible.
            if (Guide.IsVisible)
            {
                // While the guide is up, input only goes to the base screen, so menu actions
                // cannot fire behind a keyboard or message box.
                base.HandleInput(input);
                return;
            }

            // Menu is variable so we need our up/down to be checked.
            if (input.IsNewButtonPress(Buttons.DPadDown, parameters.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickDown, parameters.playerParameters[0].controller, 0.5f))
            {
                menuMove.Play(parameters.gameOptions.effectsVolume, 0.0f, 0.0f);
                // Moving down past the last slot wraps to the first, so index 2 becomes 0.
                if (++currentSelection >= slotPositions.Length)
                {
                    currentSelection = 0;
                }
            }

            if (input.IsNewButtonPress(Buttons.DPadUp, parameters.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickUp, parameters.playerParameters[0].controller, 0.5f))
            {
                menuMove.Play(parameters.gameOptions.effectsVolume, 0.0f, 0.0f);
                // Moving up from slot 0 wraps to the last index, slotPositions.Length - 1, which
                // is 2.
                if (--currentSelection < 0)
                {
                    currentSelection = slotPositions.Length - 1;
                }
            }

            // Comparing the current and previous pad state means holding Y opens the box once, not
            // every frame.
            if (gamepadStatePlayer1.Buttons.Y == ButtonState.Pressed &&
                lastGamepadStatePlayer1.Buttons.Y != ButtonState.Pressed)
            {
                // Button 1 ("No") has the initial focus. The answer arrives later in handleDelete,
                // not here.
                Guide.BeginShowMessageBox("Deleting Save Game", "Are you sure you wish to delete this save game?", new string[] { "Yes", "No" }, 1, MessageBoxIcon.Alert, handleDelete, null);
            }

            if (gamepadStatePlayer1.Buttons.A == ButtonState.Pressed &&
                lastGamepadStatePlayer1.Buttons.A != ButtonState.Pressed)
            {
                // The displayed text decides the path: the empty marker starts naming, and any
                // other text loads that slot.
                if (slotText[currentSelection] == "-- EMPTY --")
                {
                    if (!isEnteringName)
                    {
                        // The suggested name is one-based, so slot index 0 proposes "Save Game 1".
                        string attemptedName = "Save Game " + (currentSelection + 1);
                        keyboardResult = Guide.BeginShowKeyboardInput(parameters.playerParameters[0].controller, "Enter a save game title", "Please enter a name for this save game so that you can remember it. Please note that only standard characters (A-Z) and numbers are allowed - other characters will be removed.", attemptedName, null, null);
                        isEnteringName = true;
                    }
                }
                else
                {
                    // If the load fails, every screen is cleared and the title screen is shown
                    // instead of staying on this menu.
                    if (parameters.LoadGame(parameters.persistent.players, currentSelection))
                    {
                        ExitScreen();
                        ScreenManager.AddScreen(new CampaignScreen(parameters));
                    }
                    else
                    {
                        ScreenManager.RemoveAllScreens();
                        ScreenManager.AddScreen(new TitleScreen());
                    }
                }
            }

            if (input.IsNewButtonPress(Buttons.B, parameters.playerParameters[0].controller))
            {
                ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(parameters));
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Callback given to BeginShowMessageBox. A result of 1 ("No") or null (box dismissed)
        /// leaves the slot alone. Deletion uses currentSelection at the time the answer arrives,
        /// and the slot's text is reset to the marker so that A will offer a new name there.
        /// </summary>
        public void handleDelete(IAsyncResult result)
        {
            int? chosen = Guide.EndShowMessageBox(result);

            if (chosen == 0) // Yes
            {
                parameters.deleteSaveFile(parameters.persistent.players, currentSelection);
                slotText[currentSelection] = "-- EMPTY --";
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            ScreenManager.SpriteBatch.Draw(txBackground, Vector2.Zero, Color.White);

            // The title is centred on a fixed width of 1280, while the slots use the viewport
            // width taken in LoadContent.
            saveSlotTitle.draw(ScreenManager.SpriteBatch, new Vector2(1280 / 2, 90));
            Color fontColor;

            Vector2 adjustedPos = new Vector2();
            for (int i = 0; i < slotPositions.Length; i++)
            {
                // The text is centred on its slot by subtracting half its measured size. For
                // example, a 200×30 string at (640, 230) is drawn from (540, 215).
                adjustedPos.X = slotPositions[i].X - ScreenManager.Font.MeasureString(slotText[i]).X / 2;
                adjustedPos.Y = slotPositions[i].Y - ScreenManager.Font.MeasureString(slotText[i]).Y / 2;

                fontColor = (i == currentSelection) ? Color.Orange : Color.White;

                saveSlotBg.draw(ScreenManager.SpriteBatch, slotPositions[i]);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, slotText[i], adjustedPos, fontColor);
            }

            // The three button tips share one row at y = 620 below the slots.
            tipSelect.draw(ScreenManager.SpriteBatch, new Vector2(300, 620));
            tipMainMenu.draw(ScreenManager.SpriteBatch, new Vector2(610, 620));
            tipDelete.draw(ScreenManager.SpriteBatch, new Vector2(1000, 620));

            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
