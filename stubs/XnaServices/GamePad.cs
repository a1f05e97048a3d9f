// Stands in for Microsoft.Xna.Framework.Input.GamePad (the Xbox 360 controllers). In namespace Ikaroids,
// so the game's files find it first. A pad one or two that is not plugged in is made from the keyboard;
// a real pad is read as usual. Keys (none of them is one that InputState reads itself):
//
//                      pad one            pad two
//   left stick (move)  W A S D            NumPad 8 4 5 6   (up left down right)
//   right stick (aim)  I J K L            Home Delete End PageDown
//   right-stick click  M                  NumPad 2
//   D-pad              T F G H            NumPad / * - +
//   A B X Y            Z B X Y            NumPad 0 . 1 3
//   LB RB              Q E                NumPad 7 9
//   LT RT              U O                Insert PageUp
//   Back Start         Tab 1              Backspace 2
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    public static class GamePad
    {
        #region Key sets

        class KeySet
        {
            public Keys[] leftStick, rightStick, dPad;  // up, left, down, right
            public Keys leftTrigger, rightTrigger;
            public (Keys key, Buttons button)[] buttons;
        }

        static readonly KeySet[] keySets =
        {
            new KeySet
            {
                leftStick = new[] { Keys.W, Keys.A, Keys.S, Keys.D },
                rightStick = new[] { Keys.I, Keys.J, Keys.K, Keys.L },
                dPad = new[] { Keys.T, Keys.F, Keys.G, Keys.H },
                leftTrigger = Keys.U, rightTrigger = Keys.O,
                buttons = new[] { (Keys.Z, Buttons.A), (Keys.B, Buttons.B), (Keys.X, Buttons.X), (Keys.Y, Buttons.Y),
                                  (Keys.Q, Buttons.LeftShoulder), (Keys.E, Buttons.RightShoulder), (Keys.M, Buttons.RightStick),
                                  (Keys.Tab, Buttons.Back), (Keys.D1, Buttons.Start) },
            },
            new KeySet
            {
                leftStick = new[] { Keys.NumPad8, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6 },
                rightStick = new[] { Keys.Home, Keys.Delete, Keys.End, Keys.PageDown },
                dPad = new[] { Keys.Divide, Keys.Multiply, Keys.Subtract, Keys.Add },
                leftTrigger = Keys.Insert, rightTrigger = Keys.PageUp,
                buttons = new[] { (Keys.NumPad0, Buttons.A), (Keys.Decimal, Buttons.B), (Keys.NumPad1, Buttons.X), (Keys.NumPad3, Buttons.Y),
                                  (Keys.NumPad7, Buttons.LeftShoulder), (Keys.NumPad9, Buttons.RightShoulder), (Keys.NumPad2, Buttons.RightStick),
                                  (Keys.Back, Buttons.Back), (Keys.D2, Buttons.Start) },
            },
        };

        #endregion

        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZoneMode)
        {
            GamePadState real = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex, deadZoneMode);
            // While the Guide is open it has the input, as on the Xbox: a real or keyboard pad reads idle, still connected.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible && (real.IsConnected || (int)playerIndex < keySets.Length))
            {
                return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
            }
            if (real.IsConnected || (int)playerIndex >= keySets.Length)
            {
                return real;
            }

            KeyboardState keyboard = Keyboard.GetState();
            KeySet keys = keySets[(int)playerIndex];

            Buttons pressed = 0;
            foreach ((Keys key, Buttons button) in keys.buttons)
            {
                if (keyboard.IsKeyDown(key)) pressed |= button;
            }

            return new GamePadState(
                new GamePadThumbSticks(stick(keyboard, keys.leftStick), stick(keyboard, keys.rightStick)),
                new GamePadTriggers(keyboard.IsKeyDown(keys.leftTrigger) ? 1f : 0f, keyboard.IsKeyDown(keys.rightTrigger) ? 1f : 0f),
                new GamePadButtons(pressed),
                new GamePadDPad(state(keyboard, keys.dPad[0]), state(keyboard, keys.dPad[2]), state(keyboard, keys.dPad[1]), state(keyboard, keys.dPad[3])));
        }

        /// <summary>
        /// Rumble goes to a real pad; a keyboard pad takes it and does nothing.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return Microsoft.Xna.Framework.Input.GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
        }

        /// <summary>
        /// A stick from its four keys (up, left, down, right), no longer than a real stick's reach.
        /// </summary>
        static Vector2 stick(KeyboardState keyboard, Keys[] keys)
        {
            Vector2 v = new Vector2(
                (keyboard.IsKeyDown(keys[3]) ? 1 : 0) - (keyboard.IsKeyDown(keys[1]) ? 1 : 0),
                (keyboard.IsKeyDown(keys[0]) ? 1 : 0) - (keyboard.IsKeyDown(keys[2]) ? 1 : 0));
            if (v.LengthSquared() > 1) v.Normalize();
            return v;
        }

        static ButtonState state(KeyboardState keyboard, Keys key)
        {
            return keyboard.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
