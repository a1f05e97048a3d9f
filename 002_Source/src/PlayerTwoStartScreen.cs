/*
 * A menu screen that waits for a second controller to press Start and records it as player two. It
 * then moves on to save slots for campaign games, or to campaign selection otherwise. Pressing B
 * on player one's controller returns to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Ikaroids
{
	/// <summary>
	/// Simple screen which tells Player 2 to press Start
	/// </summary>
	class PlayerTwoStartScreen : GameScreen
	{
		Texture2D txBackground;
		GameParameters parameters;

		

		/// <summary>
		/// Constructor.
		/// </summary>
		public PlayerTwoStartScreen(GameParameters parameters)
		{
			this.parameters = parameters;


			
			// Cleared on entry so that a join from an earlier session does not carry over;
			// HandleInput sets it again.
			parameters.playerParameters[1].enteredGame = false;
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}



		public override void LoadContent()
		{
			txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/bg2");
			
			base.LoadContent();
		}



		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}




		public override void HandleInput(InputState input)
		{
			// Input is ignored while the screen transitions off, so follow-up screens are not
			// added twice.
			if (IsExiting == false)
			{
				bool shouldExit = false;

				// Player one's controller is skipped. If several pads press Start in the same
				// frame, the highest index wins.
				for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
				{
					if (player != parameters.playerParameters[0].controller)
					{
						if (input.IsNewButtonPress(Buttons.Start, player))
						{
							parameters.playerParameters[1].controller = player;
							parameters.playerParameters[1].enteredGame = true;
							shouldExit = true;
						}
					}
				}


				if (shouldExit && parameters.playerParameters[1].enteredGame)
				{
					ExitScreen();

					if (parameters.gameType == GameType.Campaign)
					{
						this.ScreenManager.AddScreen(new SaveSlotScreen(parameters));
					}
					else
					{
						this.ScreenManager.AddScreen(new CampaignSelectScreen(parameters));
					}
				}



				if (input.IsNewButtonPress(Buttons.B, parameters.playerParameters[0].controller))
				{
					ExitScreen();
					this.ScreenManager.AddScreen(new MainMenuScreen(parameters));
				}

			}




			base.HandleInput(input);
		}


		public override void Draw(GameTime gameTime)
		{
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			// TransitionAlpha fades the background and text in step with the 0.5-second
			// transitions.
			Color col = new Color(Color.White, TransitionAlpha);


			String text = "Player 2 - Please Press Start...";
			Vector2 textSize = ScreenManager.Font.MeasureString(text);


			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			spriteBatch.Draw(txBackground, Vector2.Zero, col);
			// The origin is half the text size, so the string is centred on point (640, 320).
			spriteBatch.DrawString(ScreenManager.Font, text, new Vector2(640, 320), col, 0.0f, textSize * 0.5f, 1, SpriteEffects.None, 0);
			spriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
