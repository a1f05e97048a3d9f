using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        bool isInitialized;
        bool traceEnabled;
        

        /// <summary>
        /// Index 0 is the bottom of the stack and the last entry is the topmost screen.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// This is a copy of screens, taken each Update, so screens can be added or removed while
        /// others are being updated.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }
        public SpriteFont Font
        {
            get { return font; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {}

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;
            // Any screen added before this point gets its content loaded here. Screens added later
            // load in AddScreen.
            this.spriteBatch = new SpriteBatch(GraphicsDevice);
            this.font = content.Load<SpriteFont>("fonts/default");
            this.blankTexture = content.Load<Texture2D>("gfx/textures/blank");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Remove all the garbage screens
            RemoveAllGarbageScreens();

            // Read the keyboard and gamepad.
            this.input.Update();
            
            this.screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
            {
                this.screensToUpdate.Add(screen);
            }

            // If the game window is inactive, no screen gets HandleInput this frame.
            bool otherScreenHasFocus = !this.Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (this.screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = this.screensToUpdate[this.screensToUpdate.Count - 1];

                this.screensToUpdate.RemoveAt(this.screensToUpdate.Count - 1);


                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only the first TransitionOn or Active screen, searching from the top, handles
                // input. Every screen below a non-popup active screen is told it is covered.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(this.input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }

            // Print debug trace?
            if (this.traceEnabled)
            {
                TraceScreens();
            }
        }


        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
            {
                screenNames.Add(screen.GetType().Name);
            }

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }


        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                // Drawn from bottom to top, so later screens paint over earlier ones.
                if (screens[i].ScreenState == ScreenState.Hidden)
                    continue;

                screens[i].Draw(gameTime);
            }
        }

        /// <summary>
        /// Draws a rectangle at the same location and size as parameter but with the specified color
        /// </summary>
        /// <param name="rectangle">Rectangle of the dimensions that the screen should have</param>
        /// <param name="color">Color the rectangle should be</param>
        public void DrawRectangle(Rectangle rectangle, Color color)
        {
            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            SpriteBatch.Draw(blankTexture, rectangle, color);
            SpriteBatch.End();
        }

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also dropped from the pending update list, so a screen removed in the middle of
            // Update is not updated later in the same frame.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Removes all the screens
        /// </summary>
        public void RemoveAllScreens()
        {
            // This only sets flags. The screens are removed at the start of the next Update, and
            // screens added after this call are not flagged by it.
            if (isInitialized)
            {
                
                for (int i = 0; i < screens.Count; i++)
                {
                    screens[i].ShouldRemove = true;
                }
            }
        }

        /// <summary>
        /// Each screen has a flag which tells if it should be removed before the next update cycle
        ///   Essentially cleaning out all the garbage screens
        /// </summary>
        public void RemoveAllGarbageScreens()
        {
            if (isInitialized)
            {

                for (int i = 0; i < screens.Count; i++)
                {
                    if (screens[i].ShouldRemove)
                    {
                        this.RemoveScreen(screens[i]);
                        // Removing a screen shifts the next one into index i, so i is stepped back
                        // to check that slot again.
                        i--;
                    }
                }
            }
        }


        /// <summary>
        /// Returns a list of screens which is safe to iterate
        /// over. It is not safe to iterate over the current screens
        /// collection itself, because the screen list will usually
        /// change during loop iterations.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Fade the backbuffer to black.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            this.spriteBatch.Draw(this.blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            this.spriteBatch.End();
        }
    }
}
