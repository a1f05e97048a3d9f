using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Ikaroids
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class IkaroidsGame : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public ScreenManager screenManager;

        public IkaroidsGame()
        {
            // Update is called at a fixed rate, so the gameTime elapsed values stay steady from
            // frame to frame.
            IsFixedTimeStep = true;
            graphics = new GraphicsDeviceManager(this);
            // Must come after the GraphicsDeviceManager is created, because setResolution writes
            // to it and applies the change at once.
            setResolution(1280, 720);
            screenManager = new ScreenManager(this);


            // Add gamer services
            Components.Add(new GamerServicesComponent(this));
            // Hooked once for the game's lifetime. A sign-out at any time can reset the screen
            // stack.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(GamerSignedOut);

            // Registered as a component so that base.Update and base.Draw drive the screen
            // manager. Nothing in this class calls it directly.
            Components.Add(this.screenManager);

            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Runs first so that the components, including the screen manager, are initialized
            // before any screen is added.
            base.Initialize();

            // TitleScreen is added before IntroScreen, so both are in the manager from the start.
            this.screenManager.AddScreen(new TitleScreen());
            this.screenManager.AddScreen(new IntroScreen());
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Cleared to black every frame before the components draw over it.
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }


        /// <summary>
        /// Helper method which applies the resolution settings.
        /// </summary>
        private void setResolution(int width, int height)
        {
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            // Without ApplyChanges the preferred back-buffer sizes are only stored and do not take
            // effect.
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Event handler for when the user is signed out of the game.
        /// </summary>
        void GamerSignedOut(object sender, SignedOutEventArgs e)
        {
            // If no gamer is given or the gamer was signed in to Live, return to the main menu.
            if (e.Gamer == null || e.Gamer.IsSignedInToLive)
            {
                // Remove all the screens!
                screenManager.RemoveAllScreens();

                // Get back to the main menu
                screenManager.AddScreen(new TitleScreen());
            }
        }
    }
}
