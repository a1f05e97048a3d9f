/*
 * Runs the ship selection menu, where one or two players cycle through the ships offered by the
 * ship manager, lock in a choice, and then move on to a loading or campaign screen. LoadContent
 * must run before the other methods. It loads one thumbnail and one info panel per ship, indexed
 * the same way as the ship array, and sets up avatar renderers that draw into fixed viewports.
 * HandleInput moves each player's selection index and records the decision flags. In two-player
 * games it also lets a second controller join by signing in. Draw runs a 2D pass, then a 3D avatar
 * pass per viewport, then a second 2D pass for thumbnails and overlays, all faded by the
 * transition alpha.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Ikaroids
{
    /// <summary>
    /// Defines the Ship Select menu. This MenuScreen lets players choose their ship and start the game!
    /// </summary>
    class ShipSelectScreen : GameScreen
    {
        #region Fields
        Texture2D txBackground;
        Texture2D txTech;
        Texture2D txSmallPanel;
        Texture2D txLargePanel;
        Texture2D txTitle;
        /// <summary>
        /// One thumbnail per ship, so index i belongs to shipManager.ships[i].
        /// </summary>
        Texture2D[] txShipTextures;
        /// <summary>
        /// One info panel per ship, indexed like txShipTextures; these are drawn only in
        /// single-player games.
        /// </summary>
        Texture2D[] txShipInfoPanels;
        Texture2D txJoinGame;
        Texture2D txSelectionLocked;

        /// <summary>
        /// Top-left corners of the four panels in screen pixels; the left column belongs to player
        /// one and the right column to player two.
        /// </summary>
        Vector2 topLeftPanelPosition;
        Vector2 bottomLeftPanelPosition;
        Vector2 topRightPanelPosition;
        Vector2 bottomRightPanelPosition;

        Sprite tipSelectShip, tipContinue, tipBackToMainMenu;
        Vector2 tipSelectShipPosition, tipContinuePosition, tipBackToMainMenuPosition;
        Sprite arrowLeft;
        Sprite arrowRight;

        ShipManager shipManager;
        SpriteFont headerFont;

        GameParameters rules;

        /// <summary>
        /// Index into shipManager.ships for each player, wrapping at both ends; both values are
        /// written into the rules when the screen exits, whatever the player count.
        /// </summary>
        int playerOneSelection;
        int playerTwoSelection;

        /// <summary>
        /// Set by a fresh press of A; once set, that player's left, right and A input is no longer
        /// read by this screen.
        /// </summary>
        bool playerOneDecided;
        bool playerTwoDecided;

        /// <summary>
        /// Player one's avatar objects are created in LoadContent. Player two's stay null until a
        /// second player has entered the game, which Update checks by null and Draw checks through
        /// enteredGame.
        /// </summary>
        AvatarDescription avatarDescriptionOne;
        AvatarRenderer avatarRendererOne;
        AvatarAnimation avatarAnimationOne;

        AvatarDescription avatarDescriptionTwo;
        AvatarRenderer avatarRendererTwo;
        AvatarAnimation avatarAnimationTwo;

        /// <summary>
        /// The two character viewports limit avatar rendering to the upper panels; mainViewport
        /// keeps the full-screen viewport so it can be restored after each avatar pass.
        /// </summary>
        Viewport characterViewportOne;
        Viewport characterViewportTwo;
        Viewport mainViewport;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ShipSelectScreen(GameParameters rules) : base()
        {
            this.rules = rules;
            
            // TransitionAlpha, used in Draw to fade every sprite, follows these one-second
            // transitions.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            // Selections start at the first ship; the decision flags start false by default.
            playerOneSelection = 0;
            playerTwoSelection = 0;
        }

        /// <summary>
        /// Load graphics content for the ship select screen.
        /// </summary>
        public override void LoadContent()
        {
            // The ship manager decides how many ships exist, and every per-ship array below is
            // sized from its ships array.
            shipManager = new ShipManager(ScreenManager.Game);

            txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/survival/bg");
            txTech = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/survival/tech");
            txTitle = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/title");
            txSmallPanel = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/smallpanel");
            txLargePanel = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/largepanel");
            txJoinGame = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/joingame");
            txSelectionLocked = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/selection-locked-overlay");
            headerFont = ScreenManager.Game.Content.Load<SpriteFont>("fonts/header1");
            arrowLeft = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/arrowleft"), 1);
            arrowRight = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/arrowright"), 1);

            txShipTextures = new Texture2D[shipManager.ships.Length];
            txShipInfoPanels = new Texture2D[txShipTextures.Length];
            // Asset names are 1-based: index 0 loads ship1 and ship1info, and index 2 loads ship3
            // and ship3info.
            for (int i = 0; i < shipManager.ships.Length; i++)
            {
                txShipTextures[i] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/ship" + (i+1));
                txShipInfoPanels[i] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/shipselect/ship" + (i+1) + "info");
            }

             
            // tips
            tipSelectShip = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/lr-select-ship"), 1);
            tipContinue = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/a-continue"), 1);
            tipBackToMainMenu = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/b-main-menu"), 1);
            // The three tips sit in one row at y = 630, spaced 300 pixels apart.
            tipSelectShipPosition = new Vector2(350, 630);
            tipContinuePosition = new Vector2(650, 630);
            tipBackToMainMenuPosition = new Vector2(950, 630);


            // The left column is at x = 200 and the right at x = 700; the upper row is at y = 130
            // and the lower at y = 360.
            topLeftPanelPosition = new Vector2(200, 130);
            bottomLeftPanelPosition = new Vector2(200, 360);
            topRightPanelPosition = new Vector2(700, 130);
            bottomRightPanelPosition = new Vector2(700, 360);


            // set up character rendering
            characterViewportOne = ScreenManager.GraphicsDevice.Viewport;

            // Viewport is a struct, so this changes only the local copy of the device viewport. It
            // is placed over the top-left panel: x 260 = 200 + 60, and y matches the panel.
            characterViewportOne.X = 260;
            characterViewportOne.Y = 130;
            characterViewportOne.Width = 222;
            characterViewportOne.Height = 214;

            characterViewportTwo = ScreenManager.GraphicsDevice.Viewport;

            // Same size as viewport one, shifted 500 pixels right so it sits over the top-right
            // panel.
            characterViewportTwo.X = 760;
            characterViewportTwo.Y = 130;
            characterViewportTwo.Width = 222;
            characterViewportTwo.Height = 214;

            // Saved before any change so Draw can return to full-screen rendering.
            mainViewport = ScreenManager.GraphicsDevice.Viewport;

            // Player one's avatar is taken from the gamer signed in on their controller.
            avatarDescriptionOne = new AvatarDescription(
                Gamer.SignedInGamers[rules.playerParameters[0].controller].Avatar.Description);
            avatarRendererOne = new AvatarRenderer(avatarDescriptionOne);
            avatarAnimationOne = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            // Player two's avatar is built only if they have already joined; when that controller
            // has no signed-in gamer, a randomly generated avatar is used.
            if (rules.playerParameters[1].enteredGame)
            {

                if (Gamer.SignedInGamers[rules.playerParameters[1].controller] != null)
                {
                    avatarDescriptionTwo = new AvatarDescription(
                        Gamer.SignedInGamers[rules.playerParameters[1].controller].Avatar.Description);
                }
                else avatarDescriptionTwo = AvatarDescription.CreateRandom();
                avatarRendererTwo = new AvatarRenderer(avatarDescriptionTwo);
                avatarAnimationTwo = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            }

            base.LoadContent();
        }

        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Animations advance by the elapsed game time and loop because the second argument is
            // true; player two's animation exists only after joining.
            avatarAnimationOne.Update(gameTime.ElapsedGameTime, true);
            if (avatarAnimationTwo != null)
                avatarAnimationTwo.Update(gameTime.ElapsedGameTime, true);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Handles input for theShip Select menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Controller indices are read once here. Player two's controller can change later in
            // this call when someone joins, and that takes effect on the next call.
            PlayerIndex playerOneIndex = rules.playerParameters[0].controller;
            PlayerIndex playerTwoIndex = rules.playerParameters[1].controller;
            int i;
            if (!playerOneDecided)
            {
                // Left moves the selection once per press: either the D-pad goes from released to
                // pressed, or the stick crosses -0.3 from above. Holding the stick past the
                // threshold does not repeat the move.
                if (input.CurrentGamePadStates[(int)playerOneIndex].DPad.Left == ButtonState.Pressed
                    && input.LastGamePadStates[(int)playerOneIndex].DPad.Left != ButtonState.Pressed
                    || input.CurrentGamePadStates[(int)playerOneIndex].ThumbSticks.Left.X < -0.3
                    && input.LastGamePadStates[(int)playerOneIndex].ThumbSticks.Left.X >= -0.3)
                {
                    // Wraps to the last ship: with 3 ships, 0 becomes 2.
                    if (--playerOneSelection < 0) playerOneSelection = shipManager.ships.Length - 1;
                }

                if (input.CurrentGamePadStates[(int)playerOneIndex].DPad.Right == ButtonState.Pressed
                    && input.LastGamePadStates[(int)playerOneIndex].DPad.Right != ButtonState.Pressed
                    || input.CurrentGamePadStates[(int)playerOneIndex].ThumbSticks.Left.X > 0.3
                    && input.LastGamePadStates[(int)playerOneIndex].ThumbSticks.Left.X <= 0.3)
                {
                    // Wraps to the first ship: with 3 ships, 2 becomes 0.
                    if (++playerOneSelection > shipManager.ships.Length - 1) playerOneSelection = 0;
                }

                // Only a new press of A counts, so a held button from the previous screen cannot
                // lock the choice.
                if (input.CurrentGamePadStates[(int)playerOneIndex].Buttons.A == ButtonState.Pressed
                    && input.LastGamePadStates[(int)playerOneIndex].Buttons.A != ButtonState.Pressed)
                {
                    playerOneDecided = true;
                }
            }

            // Player two is read only after joining, with the same edge-detected rules as player
            // one.
            if (rules.playerParameters[1].enteredGame && !playerTwoDecided)
            {
                if (input.CurrentGamePadStates[(int)playerTwoIndex].DPad.Left == ButtonState.Pressed
                    && input.LastGamePadStates[(int)playerTwoIndex].DPad.Left != ButtonState.Pressed
                    || input.CurrentGamePadStates[(int)playerTwoIndex].ThumbSticks.Left.X < -0.3
                    && input.LastGamePadStates[(int)playerTwoIndex].ThumbSticks.Left.X >= -0.3)
                {
                    if (--playerTwoSelection < 0) playerTwoSelection = shipManager.ships.Length - 1;
                }
                if (input.CurrentGamePadStates[(int)playerTwoIndex].DPad.Right == ButtonState.Pressed
                    && input.LastGamePadStates[(int)playerTwoIndex].DPad.Right != ButtonState.Pressed
                    || input.CurrentGamePadStates[(int)playerTwoIndex].ThumbSticks.Left.X > 0.3
                    && input.LastGamePadStates[(int)playerTwoIndex].ThumbSticks.Left.X <= 0.3)
                {
                    if (++playerTwoSelection > shipManager.ships.Length - 1) playerTwoSelection = 0;
                }


                if (input.CurrentGamePadStates[(int)playerTwoIndex].Buttons.A == ButtonState.Pressed
                    && input.LastGamePadStates[(int)playerTwoIndex].Buttons.A != ButtonState.Pressed)
                {
                    playerTwoDecided = true;
                }
            }

            // Proceeds once every playing player has decided; in a one-player game only player
            // one's flag matters.
            if ( (rules.persistent.players == 1 && playerOneDecided ) ||
                (playerOneDecided && playerTwoDecided))
            {
                // Both ship slots are filled from the current indices before the next screen is
                // added. Survival games go to the loading screen and all others to the campaign
                // screen.
                ExitScreen();

                // SET PLAYERS' SHIP
                rules.playerParameters[0].ship = shipManager.ships[playerOneSelection];
                // With no second player this stores the ship at playerTwoSelection, which stays 0
                // because that player's input is never read.
                rules.playerParameters[1].ship = shipManager.ships[playerTwoSelection];

                // continue into game
                if (rules.gameType == GameType.Survival)
                    ScreenManager.AddScreen(new LoadingScreen(rules));
                else
                    ScreenManager.AddScreen(new CampaignScreen(rules));
            }

            // While a two-player game still lacks its second player, any other controller can
            // press A to claim the slot. This opens the sign-in guide with two panes, without
            // requiring online profiles.
            if (rules.persistent.players > 1 && !rules.playerParameters[1].enteredGame)
            {
                // A 'sign in' screen lets players join the game
                for (i = 0; i < input.CurrentGamePadStates.Length; i++)
                {
                    // Player one's controller is excluded so that their A press, which locks their
                    // ship, cannot also claim the second slot.
                    if (i != (int)rules.playerParameters[0].controller)
                    {
                        if (input.CurrentGamePadStates[i].Buttons.A == ButtonState.Pressed
                            && input.LastGamePadStates[i].Buttons.A != ButtonState.Pressed)
                        {
                            // If several controllers press A in the same call, the highest index
                            // checked last gets the slot.
                            rules.playerParameters[1].controller = (PlayerIndex)i;
                            Guide.ShowSignIn(2, false);
                        }
                    }
                }
                // Player two enters only once the gamer on the claimed controller is signed in to
                // Live. This check runs on every call until then, so joining completes on a later
                // frame after the guide closes.
                if (Gamer.SignedInGamers[rules.playerParameters[1].controller] != null)
                {
                    if (Gamer.SignedInGamers[rules.playerParameters[1].controller].IsSignedInToLive)
                    {
                        // Marking the player as entered turns on their input handling and avatar
                        // drawing; the avatar objects are built here the same way as in
                        // LoadContent.
                        rules.playerParameters[1].enteredGame = true;

                        if (Gamer.SignedInGamers[rules.playerParameters[1].controller] != null)
                        {
                            avatarDescriptionTwo = new AvatarDescription(
                                Gamer.SignedInGamers[rules.playerParameters[1].controller].Avatar.Description);
                        }
                        else avatarDescriptionTwo = AvatarDescription.CreateRandom();
                        avatarRendererTwo = new AvatarRenderer(avatarDescriptionTwo);
                        avatarAnimationTwo = new AvatarAnimation(AvatarAnimationPreset.Stand0);
                    }
                }
            }

            // Cancel clears the whole screen stack and returns to the main menu with the same
            // rules, whatever the selection state.
            if (input.MenuCancel)
            {
                ScreenManager.RemoveAllScreens();
                ScreenManager.AddScreen(new MainMenuScreen(rules));
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Color alpha carries the transition fade, and the NonPremultiplied blend state
            // applies it to straight-alpha textures.
            Color bgcolor = new Color(Color.White, TransitionAlpha);
            Color orange = new Color(Color.Orange, TransitionAlpha);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(txBackground, Vector2.Zero, bgcolor);
            spriteBatch.Draw(txTech, new Vector2(16, 0), bgcolor);
            // The title is centered on x = 640 by placing its origin at half its width.
            spriteBatch.Draw(txTitle, new Vector2(640, 50), null, bgcolor, 0, new Vector2(txTitle.Width / 2, 0), 1f, SpriteEffects.None, 0);

            spriteBatch.Draw(txSmallPanel, topLeftPanelPosition, bgcolor);
            spriteBatch.Draw(txSmallPanel, bottomLeftPanelPosition, bgcolor);

            // With one player, the right column shows the highlighted ship's info panel at 96%
            // scale; with two, both right panels are drawn empty for player two.
            if (rules.persistent.players == 1)
            {
                spriteBatch.Draw(txShipInfoPanels[playerOneSelection], topRightPanelPosition, null,
                    bgcolor, 0, new Vector2(0, 0), 0.96f, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(txSmallPanel, topRightPanelPosition, bgcolor);
                spriteBatch.Draw(txSmallPanel, bottomRightPanelPosition, bgcolor);
            }
            // The first batch must end before the 3D avatar pass, which sets its own device states
            // and viewport.
            spriteBatch.End();

            // DRAWING THE CHARACTERS
            ScreenManager.GraphicsDevice.Viewport = characterViewportOne;
            // SpriteBatch changes device states, so they are reset for 3D drawing once the
            // viewport is narrowed to the top-left panel.
            resetRenderState();

            // Both avatars use the same lighting and camera. The model is turned 180 degrees about
            // Y to face a camera at height 0.9 and 0.8 units in front, looking up toward height
            // 1.3.
            avatarRendererOne.LightDirection = new Vector3(-3, 3, -2);
            avatarRendererOne.LightColor = new Vector3(5, 3, 0);
            avatarRendererOne.AmbientLightColor = new Vector3(-1, -1, -1);
            avatarRendererOne.World = Matrix.CreateRotationY(MathHelper.ToRadians(180));

            // The aspect ratio comes from the panel viewport, 222 by 214, so the avatar is not
            // stretched.
            avatarRendererOne.Projection = Matrix.CreatePerspectiveFieldOfView(
                  MathHelper.ToRadians(45.0f), characterViewportOne.AspectRatio, .01f, 300.0f);

            avatarRendererOne.View = Matrix.CreateLookAt(new Vector3(0.0f, .9f, .8f),
                                                   new Vector3(0.0f, 1.3f, 0.0f),
                                                   Vector3.Up);

            avatarRendererOne.Draw(avatarAnimationOne.BoneTransforms, avatarAnimationOne.Expression);

            // The full viewport must be restored before the next 2D batch, which would otherwise
            // be clipped to the panel.
            ScreenManager.GraphicsDevice.Viewport = mainViewport;


            // Player two's avatar is drawn only in a two-player game after they have joined, when
            // its renderer exists.
            if (rules.persistent.players == 2 && rules.playerParameters[1].enteredGame)
            {
                ScreenManager.GraphicsDevice.Viewport = characterViewportTwo;
                resetRenderState();

                avatarRendererTwo.LightDirection = new Vector3(-3, 3, -2);
                avatarRendererTwo.LightColor = new Vector3(5, 3, 0);
                avatarRendererTwo.AmbientLightColor = new Vector3(-1, -1, -1);
                avatarRendererTwo.World = Matrix.CreateRotationY(MathHelper.ToRadians(180));

                avatarRendererTwo.Projection = Matrix.CreatePerspectiveFieldOfView(
                      MathHelper.ToRadians(45.0f), characterViewportTwo.AspectRatio, .01f, 300.0f);

                avatarRendererTwo.View = Matrix.CreateLookAt(new Vector3(0.0f, .9f, .8f),
                                                       new Vector3(0.0f, 1.3f, 0.0f),
                                                       Vector3.Up);

                avatarRendererTwo.Draw(avatarAnimationTwo.BoneTransforms, avatarAnimationTwo.Expression);

                ScreenManager.GraphicsDevice.Viewport = mainViewport;
            }

            // DRAWING THE HEADERS AND SHIP THUMBS
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Ship thumbnails go in the lower panels, offset 30 pixels right of each panel's
            // corner.
            spriteBatch.Draw(txShipTextures[playerOneSelection],
                bottomLeftPanelPosition + new Vector2(30, 0), bgcolor);

            // In two-player mode, the top-right panel shows the join prompt until player two
            // enters, and the locked overlay covers a lower panel once its player has decided.
            if (rules.persistent.players != 1)
            {
                if (!rules.playerParameters[1].enteredGame)
                {
                    spriteBatch.Draw(txJoinGame, topRightPanelPosition, bgcolor);
                }
                else
                {
                    spriteBatch.Draw(txShipTextures[playerTwoSelection],
                        bottomRightPanelPosition + new Vector2(30, 0), bgcolor);
                }

                if (playerOneDecided)
                {
                    spriteBatch.Draw(txSelectionLocked,
                        bottomLeftPanelPosition, bgcolor);
                }
                if (playerTwoDecided)
                {
                    spriteBatch.Draw(txSelectionLocked,
                        bottomRightPanelPosition, bgcolor);
                }
            }

            // The button tips are drawn in every mode.
            tipSelectShip.draw(spriteBatch, tipSelectShipPosition);
            tipContinue.draw(spriteBatch, tipContinuePosition);
            tipBackToMainMenu.draw(spriteBatch, tipBackToMainMenuPosition);


            spriteBatch.End();

            base.Draw(gameTime);

        }

        /// <summary>
        /// Prepares the device for 3D avatar drawing. When it returns, culling is counterclockwise,
        /// depth testing uses the default state, blending is opaque and sampler 0 is wrapping
        /// linear.
        /// </summary>
        public void resetRenderState()
        {

            ScreenManager.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.None;
            ScreenManager.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            ScreenManager.GraphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;


            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            ScreenManager.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;



        }
        #endregion

    }
}
