using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// One slot per player; index i is cast to PlayerIndex, so slots 0 to 3 line up with
        /// players One to Four.
        /// </summary>
        public const int MaxInputs = 4;


        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// These hold the readings from the previous Update. Comparing them with the current ones
        /// turns a held key into a single new-press event.
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;


        #endregion


        #region Properties


        /// <summary>
        /// Checks for a "menu up" input action.
        /// </summary>
        public bool MenuUp
        {
            get
            {
                // Input from any player counts, and holding it down reports true only on the first
                // update.
                return IsNewKeyPress(Keys.Up) ||
                       IsNewButtonPress(Buttons.DPadUp) ||
                       IsNewButtonPress(Buttons.LeftThumbstickUp);
            }
        }


        /// <summary>
        /// Checks for a "menu down" input action.
        /// </summary>
        public bool MenuDown
        {
            get
            {
                return IsNewKeyPress(Keys.Down) ||
                       IsNewButtonPress(Buttons.DPadDown) ||
                       IsNewButtonPress(Buttons.LeftThumbstickDown);
            }
        }


        /// <summary>
        /// Checks for a "menu left" input action.
        /// </summary>
        public bool MenuLeft
        {
            get
            {
                return IsNewKeyPress(Keys.Left) ||
                       IsNewButtonPress(Buttons.DPadLeft) ||
                       IsNewButtonPress(Buttons.LeftThumbstickLeft);
            }
        }


        /// <summary>
        /// Checks for a "menu right" input action.
        /// </summary>
        public bool MenuRight
        {
            get
            {
                return IsNewKeyPress(Keys.Right) ||
                       IsNewButtonPress(Buttons.DPadRight) ||
                       IsNewButtonPress(Buttons.LeftThumbstickRight);
            }
        }

        /// <summary>
        /// Checks for a "menu select" input action.
        /// </summary>
        public bool MenuSelect
        {
            get
            {
                // Start also triggers PauseGame, and Escape and Back are shared by MenuCancel and
                // PauseGame, so a screen that checks both sees one press as both actions.
                return IsNewKeyPress(Keys.Space) ||
                       IsNewKeyPress(Keys.Enter) ||
                       IsNewButtonPress(Buttons.A) ||
                       IsNewButtonPress(Buttons.Start);
            }
        }


        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// </summary>
        public bool MenuCancel
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       IsNewButtonPress(Buttons.B) ||
                       IsNewButtonPress(Buttons.Back);
            }
        }


        /// <summary>
        /// Checks for a "pause the game" input action.
        /// </summary>
        public bool PauseGame
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||                       
                       IsNewButtonPress(Buttons.Back) ||
                       IsNewButtonPress(Buttons.Start);
            }
        }


        #endregion


        #region Methods


        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }


        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // The previous states must be saved before the new read. Swapping the order would
                // make both arrays equal, and no press would ever count as new.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                // The circular dead zone applies to the stick's combined X and Y magnitude rather
                // than to each axis separately.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.Circular);
            }
        }
        

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update
        /// by any player.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            for(int i=0;i<MaxInputs;i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)i))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
                // The last states start as defaults with nothing pressed, so a key already held at
                // the first Update reads as a new press.
                return (CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) && LastKeyboardStates[(int)playerIndex].IsKeyUp(key));
        }


        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button,(PlayerIndex)(i)))
                {
                    return true;
                }
            }
            return false;
        }


        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
                return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) && LastGamePadStates[(int)playerIndex].IsButtonUp(button));
        }

        /// <summary>
        /// Checks for a "menu select" input action from a specific player.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            return (IsNewKeyPress(Keys.Space, playerIndex) ||
                    IsNewKeyPress(Keys.Enter, playerIndex) ||
                    IsNewButtonPress(Buttons.A, playerIndex) ||
                    IsNewButtonPress(Buttons.Start, playerIndex));
        }


        /// <summary>
        /// Checks for a "menu cancel" input action from a specific player.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex playerIndex)
        {
            return (IsNewKeyPress(Keys.Escape, playerIndex) ||
                    IsNewButtonPress(Buttons.B, playerIndex) ||
                    IsNewButtonPress(Buttons.Back, playerIndex));
        }
        #endregion

        /// <summary>
        /// Checks for a new thumbstick event.
        /// </summary>
        /// <returns>Returns whether the thumbstick has newly passed the threshold in the given direction.</returns>
        public bool IsNewThumbstickOverThreshold(Buttons button, PlayerIndex playerIndex, float threshold)
        {

            // A crossing needs the last value strictly below the threshold and the current one
            // strictly above it, so a value exactly on the threshold counts as neither. Left and
            // Down negate the axis so the threshold stays positive: with 0.5, Left.X moving from
            // -0.2 to -0.7 reports LeftThumbstickLeft.
            switch (button)
            {
                case Buttons.LeftThumbstickRight:
                    return (LastGamePadStates[(int)playerIndex].ThumbSticks.Left.X < threshold && CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.X > threshold);
                case Buttons.LeftThumbstickLeft:
                    return (-LastGamePadStates[(int)playerIndex].ThumbSticks.Left.X < threshold && -CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.X > threshold);
                case Buttons.LeftThumbstickDown:
                    return (-LastGamePadStates[(int)playerIndex].ThumbSticks.Left.Y < threshold && -CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.Y > threshold);
                case Buttons.LeftThumbstickUp:
                    return (LastGamePadStates[(int)playerIndex].ThumbSticks.Left.Y < threshold && CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.Y > threshold);
                case Buttons.RightThumbstickRight:
                    return (LastGamePadStates[(int)playerIndex].ThumbSticks.Right.X < threshold && CurrentGamePadStates[(int)playerIndex].ThumbSticks.Right.X > threshold);
                case Buttons.RightThumbstickLeft:
                    return (-LastGamePadStates[(int)playerIndex].ThumbSticks.Right.X < threshold && -CurrentGamePadStates[(int)playerIndex].ThumbSticks.Right.X > threshold);
                case Buttons.RightThumbstickDown:
                    return (-LastGamePadStates[(int)playerIndex].ThumbSticks.Right.Y < threshold && -CurrentGamePadStates[(int)playerIndex].ThumbSticks.Right.Y > threshold);
                case Buttons.RightThumbstickUp:
                    return (LastGamePadStates[(int)playerIndex].ThumbSticks.Right.Y < threshold && CurrentGamePadStates[(int)playerIndex].ThumbSticks.Right.Y > threshold);
            }

            // Any button that is not a thumbstick direction always gives false.
            return false;
        }
    }
}
