/*
 * Difficulty menu with three stacked choices. The constructor fills the choice texts and
 * placeholder positions, and LoadContent replaces the positions once the viewport is known.
 * HandleInput moves a wrapping highlight with menu up/down; a fresh A press stores the matching
 * GameDifficulty in parameters.persistent and replaces this screen with ship selection, while
 * cancel returns to the main menu. Draw renders a background sprite for each choice with its text
 * centred on it and the highlighted one in orange.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Ikaroids
{
    class SelectDifficultyScreen : GameScreen
    {
        Texture2D txBackground;
        Sprite saveSlotBg;
        Sprite saveSlotTitle;
        SoundEffect menuMove;
        Sprite tipSelect;
        Sprite tipMainMenu;

        /// <summary>
        /// Index into slotPositions and slotText. The switch maps 0 to Easy, 1 to Medium and 2 to
        /// Hard.
        /// </summary>
        int currentSelection = 1; // Selection is between three levels, with normal in middle.

        GameParameters parameters;
        bool isEnteringName;
        IAsyncResult keyboardResult;
        /// <summary>
        /// slotPositions and slotText must stay the same length, because wrapping uses
        /// slotPositions.Length while Draw reads slotText with the same index.
        /// </summary>
        Vector2[] slotPositions; // The pixel positions of the different slots.
        string[] slotText; // The string to show for each slot.
        
        public SelectDifficultyScreen(GameParameters parameters)
        {
            this.parameters = parameters;
            this.TransitionOnTime = TimeSpan.FromSeconds(1);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // Create slots...
            slotPositions = new Vector2[3];
            // Zero positions are placeholders until LoadContent, which needs the graphics viewport
            // to centre the slots.
            slotPositions[0] = Vector2.Zero;
            slotPositions[1] = Vector2.Zero;
            slotPositions[2] = Vector2.Zero;

            slotText = new string[3];
            slotText[0] = "I'm a Rookie - Please play nice";
            slotText[1] = "I'm a Veteran - I can handle some tough stuff";
            slotText[2] = "I'm Chuck Norris - 'Nuff Said";
        }

        public override void LoadContent()
        {
            Viewport viewport = ScreenManager.Game.GraphicsDevice.Viewport;
            txBackground = this.ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/survival/bg");
            menuMove = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep01");

            // Create slot background...
            saveSlotBg = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/save_slot_bg"), 1);
            saveSlotBg.setColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));

            saveSlotTitle = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/select_save_title"), 1);

            // Create positions for the three slots...
            slotPositions[0] = new Vector2(viewport.Width / 2, 230);
            // Slots are centred horizontally at half the viewport width, using integer division,
            // and placed 140 pixels apart vertically.
            slotPositions[1] = new Vector2(viewport.Width / 2, 370);
            slotPositions[2] = new Vector2(viewport.Width / 2, 510);
            
            tipSelect = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/a-select"), 1);
            tipMainMenu = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/b-main-menu"), 1);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Raw pad states for player 1's controller are read so the A button can be compared
            // with the previous frame.
            GamePadState gamepad = input.CurrentGamePadStates[(int)parameters.playerParameters[0].controller];
            GamePadState lastGamepad = input.LastGamePadStates[(int)parameters.playerParameters[0].controller];

            if (input.MenuDown)
            {
                menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center.
                currentSelection++;

                // Moving down past the last slot wraps to the first, and the MenuUp branch wraps
                // the other way. For example, down from 2 gives 0 and up from 0 gives 2.
                if (currentSelection >= slotPositions.Length)
                    currentSelection = 0;
            }

            if (input.MenuUp)
            {
                menuMove.Play(parameters.gameOptions.effectsVolume, 0, 0); // Pitch to 0, pan center.
                currentSelection--;

                if (currentSelection < 0)
                    currentSelection = slotPositions.Length - 1;
            }

            if (gamepad.Buttons.A == ButtonState.Pressed)
            {
                // Requiring A to have been up in the previous frame means only a new press
                // selects, not a held button.
                if (lastGamepad.Buttons.A != ButtonState.Pressed)
                {
                    // Set difficulty...
                    switch (currentSelection)
                    {
                        case 0:
                            parameters.persistent.difficulty = GameDifficulty.Easy;
                            break;
                        case 1:
                            parameters.persistent.difficulty = GameDifficulty.Medium;
                            break;
                        case 2:
                            parameters.persistent.difficulty = GameDifficulty.Hard;
                            break;
                        // currentSelection is only changed by the wrapping code above, which keeps
                        // it within 0..2, so this branch is a fallback to Medium.
                        default:
                            parameters.persistent.difficulty = GameDifficulty.Medium;
                            break;
                    }

                    // The difficulty is already stored before this screen exits and ship selection
                    // is added.
                    ExitScreen();
                    this.ScreenManager.AddScreen(new ShipSelectScreen(parameters));
                }
            }

            // Cancel leaves the stored difficulty unchanged and reopens the main menu.
            if (input.MenuCancel)
            {
                ExitScreen();
                this.ScreenManager.AddScreen(new MainMenuScreen(parameters));
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            ScreenManager.SpriteBatch.Draw(txBackground, Vector2.Zero, Color.White);

            saveSlotTitle.draw(this.ScreenManager.SpriteBatch, new Vector2(640, 90));

            for (int i = 0; i < slotPositions.Length; i++)
            {
                // Text is centred on the slot point by subtracting half its measured size. For
                // example, a 400×30 string at (640, 230) is drawn from (440, 215).
                Vector2 position = new Vector2(slotPositions[i].X - ScreenManager.Font.MeasureString(slotText[i]).X / 2, slotPositions[i].Y - ScreenManager.Font.MeasureString(slotText[i]).Y / 2);
                Color highlight = (i == currentSelection) ? Color.Orange : Color.White;

                // The slot background is drawn before its text so the text appears on top.
                saveSlotBg.draw(this.ScreenManager.SpriteBatch, slotPositions[i]);
                // Draw the text...
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, slotText[i],
                    position,
                    highlight);
            }

            tipSelect.draw(this.ScreenManager.SpriteBatch, new Vector2(300, 620));
            tipMainMenu.draw(this.ScreenManager.SpriteBatch, new Vector2(610, 620));
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
