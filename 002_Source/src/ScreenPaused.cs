using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Ikaroids {
	/// <summary>
	/// Draws a semi-transparent glass panel to indicate that the game has been paused.
	/// Allows you to return to the game or exit out to main menu.
	/// </summary>
	class ScreenPaused : GameScreen {

		/// <summary>
		/// Title graphics.
		/// </summary>
		private Sprite sprPaused;

		/// <summary>
		/// Menu items.
		/// </summary>
		private Sprite sprQuit, sprResume;

		/// <summary>
		/// Background is an empty texture.
		/// </summary>
		private Texture2D txBackground;

		/// <summary>
		/// Some parameters so that we know where to go after we exit the screen.
		/// </summary>
		private GameParameters parameters;

		/// <summary>
		/// The world that made the call.
		/// </summary>
		private World world;

		/// <summary>
		/// Determines when the screen should stop displaying itself.
		/// </summary>
		private bool shouldExit;

        /// <summary>
        /// 0 is Resume and 1 is Quit. Left and right wrap between the two.
        /// </summary>
        private int currentMenuItem;

		/// <summary>
		/// Initialises this screen.
		/// </summary>
		/// <param name="parameters">Game parameters, passed on to the main menu.</param>
		/// <param name="world">The world that was paused.</param>
		public ScreenPaused(GameParameters parameters, World world) {
            this.world = world;
			this.parameters = parameters;
			this.shouldExit = false;
            this.currentMenuItem = 0;
		}

		/// <summary>
		/// Initializes this screen's sprites.
		/// </summary>
		public override void LoadContent() {

			this.txBackground = this.ScreenManager.Game.Content.Load<Texture2D>("gfx/textures/blank");
			this.sprPaused = new Sprite(this.ScreenManager.Game.Content.Load<Texture2D>("gfx/hud/paused"), 1);
			this.sprQuit = new Sprite(this.ScreenManager.Game.Content.Load<Texture2D>("gfx/hud/pausedQuit"), 2);
			this.sprResume = new Sprite(this.ScreenManager.Game.Content.Load<Texture2D>("gfx/hud/pausedResume"), 2);

			base.LoadContent();
		}

		/// <summary>
		/// Draws this screen.
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw(GameTime gameTime) {

			this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			//background
			this.ScreenManager.SpriteBatch.Draw(this.txBackground, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 0.5f));

			//pause title
			this.sprPaused.draw(this.ScreenManager.SpriteBatch, new Vector2(640, 350));

            // Frame 1 is the highlighted look of a menu item.
            if (this.currentMenuItem == 0) {
                this.sprResume.setFrame(1);
                this.sprQuit.setFrame(0);
            } else {
                this.sprResume.setFrame(0);
                this.sprQuit.setFrame(1);
            }

            this.sprResume.draw(this.ScreenManager.SpriteBatch, new Vector2(480, 550));
			this.sprQuit.draw(this.ScreenManager.SpriteBatch, new Vector2(800, 550));

			this.ScreenManager.SpriteBatch.End();


			base.Draw(gameTime);
		}

		/// <summary>
		/// Handles input for menu items.
		/// </summary>
		/// <param name="input"></param>
		public override void HandleInput(InputState input) {

			// While the system guide or the confirmation box is open, menu input is ignored.
			if (Guide.IsVisible) {
				base.HandleInput(input);
				return;
			}

            if (input.MenuLeft) {
                currentMenuItem -= 1;
                if (currentMenuItem < 0) currentMenuItem = 1;
            }

            if (input.MenuRight) {
                currentMenuItem += 1;
                if (currentMenuItem > 1) currentMenuItem = 0;
            }


			//confirm quitting or resume the game
			if (input.MenuSelect) {

                if (currentMenuItem == 1) {
                    string title = "Are you sure?";
                    string message = "Are you sure that you want to exit to the main menu? Selecting yes means that you will lose all progress since you started this level.";

                    string[] alternatives = new string[]{
						"Yes - Quit to Menu", 
						"No - Return to Pause Screen"
					};

                    // The default button is index 1, "No", so the quick path keeps the game
                    // paused.
                    Guide.BeginShowMessageBox(title, message, alternatives, 1, MessageBoxIcon.Warning, new AsyncCallback(handleExitToMenu), null);
                } else {
                    // Rumble is switched off every frame while paused, so it is switched back on
                    // just before resuming.
                    world.turnOnRumble();
                    this.ExitScreen();
                }

				
			}

			base.HandleInput(input);
		}

        public void handleExitToMenu(IAsyncResult result) {
            int? chosen = Guide.EndShowMessageBox(result);
            // Only "Yes" (index 0) quits. A null result, from a dismissed box, or "No" leaves the
            // game paused.
            if (chosen != null && chosen == 0) {
                // The callback only sets a flag. The screens are changed in Update.
                this.shouldExit = true;
            }
        }

		/// <summary>
		/// Update method.
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="otherScreenHasFocus"></param>
		/// <param name="coveredByOtherScreen"></param>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {

            // Keeps the controllers still for as long as this screen is being updated.
            this.world.turnOffRumble();

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			//remove all screens and add main menu
			if (this.shouldExit) {
				// Every screen, this one included, is only flagged here. They are removed at the
				// start of the next ScreenManager update, after the main menu has been added.
				this.ScreenManager.RemoveAllScreens();
				this.ScreenManager.AddScreen(new MainMenuScreen(this.parameters));
			}
		}
	}
}
