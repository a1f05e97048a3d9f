/*
 * Draws the in-game overlay: a rolling score, lives, combo meter, weapon slots and energy bars for
 * one or two players, a blinking alert, radar ticks for off-camera bullets, and a queue of
 * messages shown with a 3D avatar. HandleInput latches a fresh A press, and Update uses that flag
 * to dismiss the front message, starts the next message's animation, slides the message box in or
 * out, and adds or removes player invulnerability while the box is shown. Draw ends by calling
 * DrawMessage, which switches the viewport to draw the avatar and then restores it. The messages
 * list, avatarAnimation, currentMessageBoxTop and aButtonPressed are shared by these methods, so
 * HandleInput needs to run before Update for a press to count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class HUD
    {
		EntityManager entityManager;
		ScreenManager screenManager;

		Sprite primaryWeaponSlot, secondaryWeaponSlot, energyContainer, energyContainerLabel, radarTick;
		Sprite life;
		Sprite tipJumpOut;

		Sprite alertSpriteUnder;
		Sprite alertSpriteOver;
		
		SpriteFont scoreFont;
		Vector2 scorePosition, scoreShadowPosition, livesPosition;

		Texture2D energyBar;
		Texture2D txTexture;
		Rectangle dividingLineRectangle;

		Vector2 energyBarPositionOne, energyBarOriginOne;
		Rectangle energyBarSourceOne, energyBarDestinationOne;
		Color energyBarColorOne;
		Vector2 energyBarPositionTwo, energyBarOriginTwo;
		Rectangle energyBarSourceTwo, energyBarDestinationTwo;
		Color energyBarColorTwo;
		Vector2	playerOnePrimarySlotPosition, playerOneSecondarySlotPosition, 
				playerTwoPrimarySlotPosition, playerTwoSecondarySlotPosition;

		// Info messages:
		Sprite messageBackground;
		SpriteFont messageFont;
		List<HUDMessage> messages;
		BehaviourInvulnerable playerOneMsgInvulnerable;
		BehaviourInvulnerable playerTwoMsgInvulnerable;

		/// <summary>
		/// The box slides between this hidden top and messageBoxOnTop, and DrawMessage draws
		/// nothing while the top equals this value.
		/// </summary>
		float messageBoxOffTop = -100;
		float messageBoxOnTop = 20;
		float currentMessageBoxTop;
		List<String> messageLines;

		Sprite[] comboSprites;

		Vector2 comboMeterPosition;

		bool aButtonPressed;

		AvatarAnimation avatarAnimation;

		/// <summary>
		/// Viewport the message character is rendered in.
		/// </summary>
		Viewport CharacterViewport;

		/// <summary>
		/// Full screen.
		/// </summary>
		Viewport MainViewport;

		/// <summary>
		/// Score currently shown. Draw rolls it toward the real score instead of jumping straight
		/// to it.
		/// </summary>
		int displayScore;

		/// <summary>
		/// Includes the message currently on screen, because the front entry is only removed once
		/// it has finished.
		/// </summary>
		public int getMessageQueueSize()
		{
			return messages.Count;
		}

        public HUD(EntityManager entityManager, ScreenManager screenManager)
        {
            this.entityManager = entityManager;
			this.screenManager = screenManager;

			messages = new List<HUDMessage>();

			// Starting hidden means DrawMessage returns at once until a message is queued and the
			// box slides in.
			currentMessageBoxTop = messageBoxOffTop;

			scoreFont = entityManager.parameters.game.Content.Load<SpriteFont>("fonts/score");
			messageFont = entityManager.parameters.game.Content.Load<SpriteFont>("fonts/message");

			energyContainer = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/energyContainer"), 1);
			energyContainerLabel = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/energyContainerLabel"), 1);


			primaryWeaponSlot = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/weaponSlot"), 1);
			secondaryWeaponSlot = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/secondarySlot"), 1);

			radarTick = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/radarTick"), 1);

			messageBackground = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/messageBg"), 1);

			tipJumpOut = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/tips/y-jumpout"), 1);

			alertSpriteUnder = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/warningBg"), 1);
			alertSpriteOver = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/warning"), 1);
			
			radarTick.setSpriteOrigin(new Vector2(radarTick.getWidth() / 2, 0));
			radarTick.setScale(0.5f);

			txTexture = entityManager.parameters.game.Content.Load<Texture2D>("gfx/textures/blank");
			// A strip two pixels wide at x 639–640 running the full 720-pixel height, drawn in
			// orange only when two player ships exist.
			dividingLineRectangle = new Rectangle(639, 0, 2, 720);

			scorePosition = new Vector2(100, 70);
			// The shadow is offset by (2, 2) and drawn in black before the white score, so the
			// white text sits on top.
			scoreShadowPosition = scorePosition + new Vector2(2, 2);
			
			livesPosition = new Vector2(95, 110);
			life = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/life"), 1);
			life.setColor(new Color(1f, 1f, 1f, 0.8f));
			life.setSpriteOrigin(Vector2.Zero);

			// Weapon Slot Positions
			playerOnePrimarySlotPosition = new Vector2(150, 646);
			playerOneSecondarySlotPosition = new Vector2(150, 600);

			playerTwoPrimarySlotPosition = new Vector2(1118, 646);
			playerTwoSecondarySlotPosition = new Vector2(1118, 600);

			energyBar = entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/energyBar");			
			
			energyBarPositionOne = new Vector2(100, 666);

			energyBarDestinationOne = new Rectangle();
			// Only X and Width are fixed here. Draw recomputes Y and Height each frame from the
			// player's energy ratio.
			energyBarDestinationOne.X = (int)energyBarPositionOne.X;
			energyBarDestinationOne.Width = energyBar.Width;
			energyBarOriginOne = new Vector2(0, energyBar.Height);
			energyBarSourceOne = new Rectangle(0, 0, energyBar.Width, energyBar.Height);

			energyBarPositionTwo = new Vector2(1150, 666);

			energyBarDestinationTwo = new Rectangle();
			energyBarDestinationTwo.X = (int)energyBarPositionTwo.X;
			energyBarDestinationTwo.Width = energyBar.Width;
			energyBarOriginTwo = new Vector2(0, energyBar.Height);
			energyBarSourceTwo = new Rectangle(0, 0, energyBar.Width, energyBar.Height);

			avatarAnimation = null;
			
			// Main:
			MainViewport = screenManager.GraphicsDevice.Viewport;
			// MainViewport is set to the full display here, but DrawMessage overwrites it with the
			// device's current viewport before switching, so that is the value it restores.
			MainViewport.X = 0;
			MainViewport.Y = 0;
			MainViewport.Width = screenManager.GraphicsDevice.DisplayMode.Width;
			MainViewport.Height = screenManager.GraphicsDevice.DisplayMode.Height;

			// Current character is rendered here. We inset it by a safe
			// margin so it keeps away from the edge of the TV screen
			CharacterViewport = screenManager.GraphicsDevice.Viewport;
			CharacterViewport.X = 315;
			CharacterViewport.Y = (int)currentMessageBoxTop;
			CharacterViewport.Width = 140;
			CharacterViewport.Height = 140;

			// Entry i holds the texture "gfx/hud/combo/(i+1)x", so index 0 is 1x and index 14 is
			// 15x, and Draw looks up comboMultiplier - 1.
			comboSprites = new Sprite[15];
			comboMeterPosition = new Vector2(1080, 100);
			for (int i = 0; i < comboSprites.Length; i++)
			{
				comboSprites[i] = new Sprite(entityManager.parameters.game.Content.Load<Texture2D>("gfx/hud/combo/" + (i+1) + "x"), 1);
				comboSprites[i].setScale(0.75f);
			}

			messageLines = new List<String>();
        }

		/// <summary>
		/// Reads only player one's controller. A press counts only on the frame A goes from not
		/// pressed to pressed, so holding the button sets the flag once.
		/// </summary>
		public void HandleInput(InputState input)
		{
			GamePadState csp = input.CurrentGamePadStates[(int)entityManager.parameters.playerParameters[0].controller];
			GamePadState lsp = input.LastGamePadStates[(int)entityManager.parameters.playerParameters[0].controller];

			// Did the player hit A?
			if (csp.Buttons.A == ButtonState.Pressed
				&& lsp.Buttons.A != ButtonState.Pressed)
			{
				// The flag stays set until Update dismisses an A-wait message or clears it when
				// the next message starts.
				aButtonPressed = true;
			}

		}

        public void Update(GameTime gameTime)
        {
            // Info Msgs
            if (messages.Count > 0 && currentMessageBoxTop == messageBoxOnTop)
            {
                messages[0].timeRemaining -= gameTime.ElapsedGameTime.TotalSeconds;

                // Timed messages end once their time goes negative. A-wait messages ignore the
                // timer and end only on a latched A press.
                if ((!messages[0].waitForAButton && messages[0].timeRemaining < 0)
                    || (messages[0].waitForAButton && aButtonPressed))
                {
                    messages.RemoveAt(0);
                    // Clearing the animation makes the next block set up the following message in
                    // the same frame.
                    avatarAnimation = null;
                }
            }

            if (messages.Count > 0 && avatarAnimation == null)
            {

                // Clears any A press made before this message appeared, so an old press can't
                // dismiss it at once.
                aButtonPressed = false;

                avatarAnimation = new AvatarAnimation(messages[0].animationPreset);

                // Wraps the text once per message, not on every draw.
                setMessageLines(messages[0].message);

                if (messages[0].audioFile != null)
                {
                    // The sound is optional and plays at the effects volume with zero pitch and
                    // zero pan.
                    messages[0].audioFile.Play(entityManager.parameters.gameOptions.effectsVolume, 0f, 0f);
                }
			}

			// The box slides down while messages are waiting, moving 6 pixels a frame until it
			// reaches the on-screen top.
			if (messages.Count > 0 && currentMessageBoxTop != messageBoxOnTop)
			{				
				// We're onscreen
				currentMessageBoxTop += ((messageBoxOnTop - messageBoxOffTop) / 20);

				// The null check attaches the message-time invulnerability only once per slide-in
				// instead of adding one every frame.
				if (playerOneMsgInvulnerable == null)
				{
					playerOneMsgInvulnerable = new BehaviourInvulnerable(entityManager.getPlayerShip(0), 9999, 8);
					entityManager.getPlayerShip(0).addBehaviour(playerOneMsgInvulnerable);
				}

				// Player two is covered only when a second ship exists.
				if (entityManager.getPlayerShip(1) != null && playerTwoMsgInvulnerable == null)
				{
					playerTwoMsgInvulnerable = new BehaviourInvulnerable(entityManager.getPlayerShip(1), 9999, 8);
					entityManager.getPlayerShip(1).addBehaviour(playerTwoMsgInvulnerable);
				}

			}
			else if (messages.Count == 0 && currentMessageBoxTop != messageBoxOffTop)
			{
				// We're offscreen
				currentMessageBoxTop -= ((messageBoxOnTop - messageBoxOffTop) / 20);

				// Removes the message-time behaviour and adds a new invulnerability behaviour with
				// different arguments once the box starts to leave.
				if (playerOneMsgInvulnerable != null)
				{
					playerOneMsgInvulnerable.Remove();
					playerOneMsgInvulnerable = null;
					entityManager.getPlayerShip(0).addBehaviour(new BehaviourInvulnerable(entityManager.getPlayerShip(0), 3, 18));
				}

				if (playerTwoMsgInvulnerable != null)
				{
					playerTwoMsgInvulnerable.Remove();
					playerTwoMsgInvulnerable = null;
					entityManager.getPlayerShip(1).addBehaviour(new BehaviourInvulnerable(entityManager.getPlayerShip(1), 3, 18));
				}
			}


			if (avatarAnimation != null)
			{
				// Passing true makes the avatar animation loop for as long as the message is
				// shown.
				avatarAnimation.Update(gameTime.ElapsedGameTime, true);
			}

			// Alert message
			if (entityManager.parameters.alertTimer > 0)
			{
				// Counts down in seconds, and the alert is drawn only while the timer is above
				// zero.
				entityManager.parameters.alertTimer -= gameTime.ElapsedGameTime.TotalSeconds;
			}
        }
        
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Player one is taken as entry 0 of the player-ship list and assumed to be a
            // BasePlayerShip.
            BasePlayerShip player = ((BasePlayerShip)entityManager.entityByType[(int)EntityType.PlayerShip][0]);
			
			// Score counts up:
			if (entityManager.parameters.getScore() > displayScore)
			{
				// The roll-up speed doubles at each threshold the gap passes. For example, a gap
				// of 1000 passes 200, 400 and 800, giving a multiplier of 8, or 3200 points per
				// second, which is about 53 points in a 1/60 s frame.
				int a = entityManager.parameters.getScore() - displayScore;
				float multiplier = 1;
				if (a > 200)
				{
					multiplier *= 2;
				}
				if (a > 400)
				{
					multiplier *= 2;
				}
				if (a > 800)
				{
					multiplier *= 2;
				}
				if (a > 1600)
				{
					multiplier *= 2;
				}
				if (a > 3200)
				{
					multiplier *= 2;
				}
				if (a > 6400)
				{
					multiplier *= 2;
				}
				if (a > 12800)
				{
					multiplier *= 2;
				}
				if (a > 25600)
				{
					multiplier *= 2;
				}

				// The base rate is 400 points per second. The int cast truncates, so a small gap
				// at 1/60 s adds 6 points a frame.
				displayScore += (int)((4 * 100) * multiplier * gameTime.ElapsedGameTime.TotalSeconds);

				// Clamps any overshoot so the shown score never passes the real score.
				if (displayScore > entityManager.parameters.getScore())
				{
					displayScore = entityManager.parameters.getScore();
				}
			}

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			// The "#,0" format inserts group separators, for example 12345 becomes "12,345".
			spriteBatch.DrawString(scoreFont, displayScore.ToString("#,0"), scoreShadowPosition, Color.Black, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);
			spriteBatch.DrawString(scoreFont, displayScore.ToString("#,0"), scorePosition, Color.White, 0, Vector2.Zero, .7f, SpriteEffects.None, 0);


			
			// Shows the jump-out tip with the auto-jump countdown, formatted as two digits and two
			// decimals.
			if (entityManager.parameters.canJumpOut == true)
			{
				tipJumpOut.setScale(0.75f);
				tipJumpOut.draw(spriteBatch, new Vector2(960, 80));
				spriteBatch.DrawString(scoreFont, "Auto Jump " + entityManager.parameters.autoJumpTimer.ToString("00.00"),
					new Vector2(820, 110), Color.White, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
			}

			life.setScale(0.4f);
			life.draw(spriteBatch, livesPosition);
			spriteBatch.DrawString(scoreFont, entityManager.parameters.lives + "", livesPosition + new Vector2(30, 0), Color.White, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);
			
			// The combo meter appears only above 1x, and the multiplier picks its sprite by index
			// multiplier - 1.
			if (entityManager.parameters.comboMultiplier > 1)
			{
				comboSprites[entityManager.parameters.comboMultiplier -1].draw(spriteBatch, comboMeterPosition);
			}

			// A:
			primaryWeaponSlot.setScale(0.6f);
			primaryWeaponSlot.draw(spriteBatch, playerOnePrimarySlotPosition);
			// Weapons may have no icon, so only the empty slot frame is drawn for them.
			if (player.getCurrentPrimaryWeapon().getIcon() != null)
			{
				player.getCurrentPrimaryWeapon().getIcon().setScale(0.6f);
				player.getCurrentPrimaryWeapon().getIcon().setColor(new Color(Color.White, 0.8f));
				player.getCurrentPrimaryWeapon().getIcon().draw(spriteBatch, playerOnePrimarySlotPosition);
			}
			

			//X
			secondaryWeaponSlot.setScale(0.6f);
			secondaryWeaponSlot.draw(spriteBatch, playerOneSecondarySlotPosition);
			if (player.getCurrentSecondaryWeapon().getIcon() != null)
			{
				player.getCurrentSecondaryWeapon().getIcon().setScale(0.6f);
				player.getCurrentSecondaryWeapon().getIcon().setColor(new Color(Color.White, 0.8f));
				player.getCurrentSecondaryWeapon().getIcon().draw(spriteBatch, playerOneSecondarySlotPosition);
			}

			Entity playerOneEntity = entityManager.entityByType[(int)EntityType.PlayerShip][0];
			
			// The bar fills upward from y 666. For example, half energy with an 80-pixel texture
			// gives Y 626 and Height 40, and because the source is the whole texture it is
			// squashed rather than cropped.
			energyBarDestinationOne.Y = (int)energyBarPositionOne.Y - (int)(
				(playerOneEntity.getEnergy() / playerOneEntity.getMaxEnergy()) * energyBar.Height);
				
			energyBarDestinationOne.Height = (int)((playerOneEntity.getEnergy() / playerOneEntity.getMaxEnergy()) * energyBar.Height);



			// Tints the bar pink when the secondary weapon costs at least the energy the player
			// has.
			if (player.getCurrentSecondaryWeapon().getEnergyCost() >= player.getEnergy())
			{
				// Pinkish red for energy bar
				energyBarColorOne = new Color(1f, 0.6f, 0.6f, 1f);
			}
			else
			{
				energyBarColorOne = Color.White;
			}

			// Draw order is container, then bar, then label, so the label overlays the bar.
			// Subtracting (-12, 96) places them at (112, 570).
			energyContainer.draw(spriteBatch, energyBarPositionOne - new Vector2(-12, 96));
			spriteBatch.Draw(	energyBar, energyBarDestinationOne, energyBarSourceOne, energyBarColorOne);
			energyContainerLabel.draw(spriteBatch, energyBarPositionOne - new Vector2(-12, 96));

			// The second player's HUD reuses the same slot and container sprites at player-two
			// positions.
			if (entityManager.entityByType[(int)EntityType.PlayerShip].Count > 1)
			{
				spriteBatch.Draw(txTexture, dividingLineRectangle, Color.Orange);


				player = ((BasePlayerShip)entityManager.entityByType[(int)EntityType.PlayerShip][1]);

				//A  
				primaryWeaponSlot.setScale(0.6f);
				primaryWeaponSlot.draw(spriteBatch, playerTwoPrimarySlotPosition);
				if (player.getCurrentPrimaryWeapon().getIcon() != null)
				{
					player.getCurrentPrimaryWeapon().getIcon().setScale(0.6f);
					player.getCurrentPrimaryWeapon().getIcon().setColor(new Color(Color.White, 0.8f));
					player.getCurrentPrimaryWeapon().getIcon().draw(spriteBatch, playerTwoPrimarySlotPosition);
				}


				//X
				secondaryWeaponSlot.setScale(0.6f);
				secondaryWeaponSlot.draw(spriteBatch, playerTwoSecondarySlotPosition);
				if (player.getCurrentSecondaryWeapon().getIcon() != null)
				{
					player.getCurrentSecondaryWeapon().getIcon().setScale(0.6f);
					player.getCurrentSecondaryWeapon().getIcon().setColor(new Color(Color.White, 0.8f));
					player.getCurrentSecondaryWeapon().getIcon().draw(spriteBatch, playerTwoSecondarySlotPosition);
				}

				energyBarDestinationTwo.Y = (int)energyBarPositionTwo.Y - (int)(
					(player.getEnergy() / player.getMaxEnergy()) * energyBar.Height);

				energyBarDestinationTwo.Height = (int)((player.getEnergy() / player.getMaxEnergy()) * energyBar.Height);
				
				if (player.getCurrentSecondaryWeapon().getEnergyCost() >= player.getEnergy())
				{
					// Pinkish red for energy bar
					energyBarColorTwo = new Color(1f, 0.6f, 0.6f, 1f);
				}
				else
				{
					energyBarColorTwo = Color.White;
				}

				energyContainer.draw(spriteBatch, energyBarPositionTwo - new Vector2(-12, 96));
				spriteBatch.Draw(energyBar, energyBarDestinationTwo, energyBarSourceTwo, energyBarColorTwo);
				energyContainerLabel.draw(spriteBatch, energyBarPositionTwo - new Vector2(-12, 96));

			}



			// Alert message
			if (entityManager.parameters.alertTimer > 0)
			{
				alertSpriteUnder.draw(spriteBatch, new Vector2(640, 360));

				// (int)(timer * 2) changes every half second, so the overlay blinks. It shows for
				// timers in [1.0, 1.5) and hides in [0.5, 1.0).
				if (((int)(entityManager.parameters.alertTimer *2)) % 2 == 0)
				{
					alertSpriteOver.draw(spriteBatch, new Vector2(640, 360));
				}
			}
			// The batch is ended before DrawMessage, because DrawMessage starts its own batches
			// and changes the viewport.
			spriteBatch.End();

			DrawMessage(spriteBatch, gameTime);
        }

		public void DrawMessage(SpriteBatch spriteBatch, GameTime gameTime)
		{
			if (currentMessageBoxTop == messageBoxOffTop)
			{
				return;
			}

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			// Centres the background at x 640 and half of 180 below the box top.
			messageBackground.draw(spriteBatch, new Vector2(640, currentMessageBoxTop + (180 /2)));
			spriteBatch.End();


			// While the box is still sliding, only the background is drawn. The avatar and text
			// appear once it is fully in place.
			if (avatarAnimation != null && currentMessageBoxTop == messageBoxOnTop)
			{
				AvatarRenderer rendered = entityManager.getWorld().getAvatarManager().getAvatarRenderer(messages[0].avatarName);
				// Without a renderer the avatar is skipped, but the author and text are still
				// drawn.
				if (rendered != null)
				{
					// Note: When switching viewports we need to set it back after we're finished drawing
					MainViewport = screenManager.GraphicsDevice.Viewport;
					// The character viewport follows the box top, which is 20 whenever this branch
					// runs.
					CharacterViewport.Y = (int)currentMessageBoxTop;
					screenManager.GraphicsDevice.Viewport = CharacterViewport;

					// Without this the SpriteRenderer may change options for drawing the 3D model and leave it in
					// an unknown state which make cause issues if we're also drawing sprites afterwards
					resetRenderState();

					rendered.LightDirection = new Vector3(0f, 2f, -1f);
					rendered.LightColor = new Vector3(1f, .3f, .3f);
					rendered.AmbientLightColor = new Vector3(.3f, .3f, .3f);
					rendered.World = Matrix.CreateRotationY(MathHelper.ToRadians(180));
					rendered.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(40),
						CharacterViewport.AspectRatio, .01f, 300);
					// The view represents how far away from the avatar the camera is placed and at what height
					// and angle. Here we use a '1.5' unit distance from the model, '1.2' unit height and 
					// looking at a height of '1.3' located at the centre of the model
					rendered.View = Matrix.CreateLookAt(new Vector3(0, 1.2f, 1.5f),
							   new Vector3(0, 1.3f, 0), Vector3.Up);

					// The last two arguments we pass to Draw are the avatar's bone transforms for this frame
					// and the face texture index to use for drawing. We use an 'AvatarAnimation' instance to
					// calculate these values by playing one of the bundled animations on the avatar rig and
					// for the face we choose one of the predefined expressions.
					rendered.Draw(avatarAnimation.BoneTransforms,
							   avatarAnimation.Expression);

					// Restores the viewport captured above so the later 2D drawing uses the full
					// screen again.
					screenManager.GraphicsDevice.Viewport = MainViewport;
				}

				// Now that we're done drawing the 3D world, we can go back to 2D drawing using SpriteBatch

				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
				spriteBatch.DrawString(messageFont,
					messages[0].author, new Vector2(460, currentMessageBoxTop + 30), new Color(Color.Orange, 0.8f));

				// Wrapped lines start 55 pixels below the box top and are spaced 25 pixels apart.
				for (int i = 0; i < messageLines.Count; i++)
				{
					spriteBatch.DrawString(	messageFont,
						messageLines[i], new Vector2(460, currentMessageBoxTop + 55 + (25 * i)), new Color(Color.White, 0.8f));
				}


				// The prompt appears only for messages that wait for A.
				if (messages[0].waitForAButton)
				{
					spriteBatch.DrawString(	messageFont,
						"Press 'A' to Continue", new Vector2(780, currentMessageBoxTop + 150), new Color(Color.White, 0.8f));
				}
				spriteBatch.End();
			}
		}

		/// <summary>
		/// Draws the Radar overlay
		/// </summary>
		/// <param name="gameTime">A snapshot of the Game Timing state.</param>
		public void DrawRadar(SpriteBatch spriteBatch, GameTime gameTime, Camera2D camera, Viewport viewport)
		{
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			
			Entity currentEntity;

			// The visible rectangle is in world coordinates, and each tick's direction is measured
			// from its centre.
			TRectangleF visibleRect = camera.getVisibleRectangle();
			Vector2 visibleRectCenter = new Vector2(visibleRect.X + (visibleRect.Width / 2),
				visibleRect.Y + (visibleRect.Height / 2));
			Vector2 radarCenterPoint = new Vector2(viewport.X + (viewport.Width / 2),
				viewport.Y + (viewport.Height / 2));

			// Draw Projectiles (enemies first) - (only draw them if they are off camera)
			for (int i = 0; i < entityManager.entityByType[(int)EntityType.EnemyBullet].Count; i++)
			{
				currentEntity = entityManager.entityByType[(int)EntityType.EnemyBullet][i];

				radarTick.setColor(new Color(1f, 0f, 0f, 0.5f));

				// A bullet counts as off camera only when its whole bounding circle lies outside
				// the visible rectangle, and only those bullets get a tick.
				if ((currentEntity.getPosition().X + currentEntity.getBoundingRadius() < visibleRect.X) ||
					(currentEntity.getPosition().X - currentEntity.getBoundingRadius() > visibleRect.Right) ||
					(currentEntity.getPosition().Y + currentEntity.getBoundingRadius() < visibleRect.Y) ||
					(currentEntity.getPosition().Y - currentEntity.getBoundingRadius() > visibleRect.Bottom))
				{
					// Draw the radar pip!
					Vector2 directionNormalized = (currentEntity.getPosition() - visibleRectCenter);
					directionNormalized.Normalize();

					float rotation = Util.Vector2ToRotation(directionNormalized);

					radarTick.setRotation(rotation);
					radarTick.setColor(new Color(1f, 0f, 0f, 0.5f));

					// Zero components are nudged to a tiny value so the division below never
					// divides by zero.
					if (directionNormalized.X == 0) 
					{ 
						directionNormalized.X = 0.0001f; 
					}

					if (directionNormalized.Y == 0)
					{
						directionNormalized.Y = 0.0001f;
					}

					// Scales the unit direction so its larger axis reaches 42% of that viewport
					// dimension from the centre, with the sign flip keeping the scale positive.
					// For example, on 1280x720 with direction (0.8, 0.6), julian = 537.6 / 0.8 =
					// 672, putting the tick at centre + (537.6, 403.2).
					float julian;
					// Is X > Y
					if (System.Math.Abs(directionNormalized.X) > System.Math.Abs(directionNormalized.Y))
					{
						// then adjust x
						julian = (viewport.Width * 0.42f) / directionNormalized.X;
						if (directionNormalized.X < 0) julian = -julian;
					}
					else
					{
						// Else adjust y
						julian = (viewport.Height * 0.42f) / directionNormalized.Y;
						if (directionNormalized.Y < 0) julian = -julian;
					}

					radarTick.draw(spriteBatch, radarCenterPoint + (julian * directionNormalized));
				}

			}


			// Player bullets are drawn in yellow after the enemy ticks, so they overlap any red
			// tick at the same spot.
			radarTick.setColor(new Color(0.9f, 0.7f, 0f, 0.6f));
			
			// Draw Projectiles (player second - over-drawing enemies at the cost of 
			// a second 'draw call':
			for (int i = 0; i < entityManager.entityByType[(int)EntityType.PlayerBullet].Count; i++)
			{
				currentEntity = entityManager.entityByType[(int)EntityType.PlayerBullet][i];

				// Only draw stuff off camera.
				if ((currentEntity.getPosition().X + currentEntity.getBoundingRadius() < visibleRect.X) ||
					(currentEntity.getPosition().X - currentEntity.getBoundingRadius() > visibleRect.Right) ||
					(currentEntity.getPosition().Y + currentEntity.getBoundingRadius() < visibleRect.Y) ||
					(currentEntity.getPosition().Y - currentEntity.getBoundingRadius() > visibleRect.Bottom))
				{
					// Draw the radar pip!

					Vector2 directionNormalized = (currentEntity.getPosition() - visibleRectCenter);

					directionNormalized.Normalize();

					float rotation = Util.Vector2ToRotation(directionNormalized);

					radarTick.setRotation(rotation);

					if (directionNormalized.X == 0)
					{
						directionNormalized.X = 0.0001f;
					}

					if (directionNormalized.Y == 0)
					{
						directionNormalized.Y = 0.0001f;
					}

					float julian;
					// Is X > Y
					if (System.Math.Abs(directionNormalized.X) > System.Math.Abs(directionNormalized.Y))
					{
						// then adjust x
						julian = viewport.Width * 0.42f / directionNormalized.X;
						if (directionNormalized.X < 0) julian = -julian;
					}
					else
					{
						// Else adjust y
						julian = viewport.Height * 0.42f / directionNormalized.Y;
						if (directionNormalized.Y < 0) julian = -julian;
					}

					radarTick.draw(spriteBatch, radarCenterPoint + (julian * directionNormalized));
				}

			}

			spriteBatch.End();

		}

		/// <summary>
		/// The net result is counter-clockwise culling, default depth testing, opaque blending and
		/// linear-wrap sampling. The avatar is drawn under these states after SpriteBatch has
		/// changed the device.
		/// </summary>
		public void resetRenderState()
		{
			screenManager.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
			screenManager.GraphicsDevice.DepthStencilState = DepthStencilState.None;
			screenManager.GraphicsDevice.BlendState = BlendState.NonPremultiplied;

			screenManager.GraphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;

			// Re-assert state we change
			screenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			screenManager.GraphicsDevice.BlendState = BlendState.Opaque;
			screenManager.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
		}



		/// <summary>
		/// Sets an info message onto the HUD queue
		/// </summary>
		/// <param name="message">The to be displayed.</param>
		public void queueMessage(HUDMessage message)
		{
			// Messages are appended and shown first in, first out, so queuing one never interrupts
			// the message on screen.
			messages.Add(message);
		}

		/// <summary>
		/// Parses and reformats a message to word-wrap given it's line length, generating
		/// a list of the individual lines to display.
		/// </summary>
		/// <param name="message">The message to parse (and split into lines).</param>
		public void setMessageLines(String message)
		{
			messageLines.Clear();

			// Splits on single spaces only, so repeated spaces produce empty words that each still
			// add a space.
			string[] wordsArray = message.Split(' ');
			
			string currentLine = "";
			string tempLine = "";
			
			for (int i = 0; i < wordsArray.Length; i++)
			{
				tempLine = currentLine + wordsArray[i] + ' ';

				// Greedy wrap at 520 pixels. When adding the next word would overflow, the current
				// line is stored and that word starts the new line. Each stored line keeps its
				// trailing space.
				if (messageFont.MeasureString(tempLine).X > 520)  
				{
					messageLines.Add(currentLine);
					currentLine = wordsArray[i] + ' ';
				}
				else
				{
					currentLine = tempLine;
				}
			}

			// The last line is always added, so even an empty message yields one line.
			messageLines.Add(currentLine);
		}

    }
}
