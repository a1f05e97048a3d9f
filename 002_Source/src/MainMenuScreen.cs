/*
 * Shows the main menu of five items, moved through with player one's left stick or D-pad, wrapping
 * at both ends. Confirming writes the game type and player count into the shared GameParameters,
 * then replaces this screen with the next setup screen. Campaign is refused with a message box
 * unless a storage device is selected with saving on. Other buttons open credits or options on
 * top, compose a Live message, return to the title screen, or open the marketplace in trial mode.
 * Item positions need the viewport, so they are computed on the first Draw rather than in
 * LoadContent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class MainMenuScreen : GameScreen
    {
        private SoundEffect menuMove, menuSelect;
        private Sprite tipCredits, tipBuyFullVersion, tipChangeStorageDevice;
        private Sprite tipGameOptions, tipTellAFriend;
        private Texture2D txBackground;
        private Texture2D txTitle;
        /// <summary>
        /// Parallel arrays indexed by menu item. The same index is the value switched on when an
        /// item is confirmed, so their order must match cases 0 to 4.
        /// </summary>
        private Texture2D[] txMenuItems;
        private Texture2D[] txSelectedMenuItems;
        /// <summary>
        /// Null until the first Draw calls positionMenuItems, which fills both arrays and the title
        /// fields.
        /// </summary>
        private Vector2[] menuItemPositions;
        private Vector2[] menuItemOrigins;
        private Vector2 titlePosition;
        private Vector2 titleOrigin;
        private GameParameters rules;
        /// <summary>
        /// Index of the highlighted item, kept in 0 to txMenuItems.Length - 1 by wrapping in
        /// HandleInput.
        /// </summary>
        private int currentItem;
        private Song menuSong;
        
        /// <summary>
        /// Game options are loaded before LoadContent runs, because LoadContent reads the music
        /// setting and volume from them. TransitionOffTime of zero makes the menu vanish at once
        /// when it exits.
        /// </summary>
        public MainMenuScreen(GameParameters rules)
        {
            this.rules = rules;
            this.rules.loadGameOptionsIfPresent();
            this.currentItem = 0;
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.0);
            rules.resetParametersBeforeLevel();
        }
        
        public override void LoadContent()
        {
            txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/bg");
            txTitle = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/title");
            menuMove = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep01");
            menuSelect = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep02");
            txMenuItems = new Texture2D[5];
            txMenuItems[0] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_campaign");
            txMenuItems[1] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_coop_campaign");
            txMenuItems[2] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_survival");
            txMenuItems[3] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_coop_survival");
            txMenuItems[4] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_exit");
            txSelectedMenuItems = new Texture2D[txMenuItems.Length];
            txSelectedMenuItems[0] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_campaign_over");
            txSelectedMenuItems[1] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_coop_campaign_over");
            txSelectedMenuItems[2] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_survival_over");
            txSelectedMenuItems[3] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_coop_survival_over");
            txSelectedMenuItems[4] = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/mi_exit_over");
            tipCredits = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/y-viewcredits"), 1);
            tipBuyFullVersion = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/x-purchase-full"), 1);
            tipChangeStorageDevice = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/back-select-storage-device"), 1);
            tipGameOptions = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/b-game-options"), 1);
            tipTellAFriend = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/rb-tell-a-friend"), 1);
            menuSong = ScreenManager.Game.Content.Load<Song>("music/menu/mainmenu");
            // Volume is set before Play so the song starts at the saved level. With music off,
            // nothing is played here.
            if (rules.gameOptions.playMusic)
            {
                MediaPlayer.Volume = rules.gameOptions.musicVolume;
                MediaPlayer.Play(menuSong);
            }
            base.LoadContent();
        }
        
        public override void HandleInput(InputState input)
        {
            GamePadState currentState = input.CurrentGamePadStates[(int)rules.playerParameters[0].controller];
            GamePadState lastState = input.LastGamePadStates[(int)rules.playerParameters[0].controller];
            // The Is-New checks move one step per push rather than every frame while held. For
            // example, moving down from item 4 gives 5, which is at least Length 5, so the index
            // wraps to 0. Moving up from 0 gives -1, which wraps to 4.
            if (input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickDown, rules.playerParameters[0].controller, 0.5f) || input.IsNewButtonPress(Buttons.DPadDown, rules.playerParameters[0].controller))
            {
                menuMove.Play(rules.gameOptions.effectsVolume, 0.0f, 0.0f);
                if ((++currentItem) >= txMenuItems.Length)
                {
                    currentItem = 0;
                }
            }
            if (input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickUp, rules.playerParameters[0].controller, 0.5f) || input.IsNewButtonPress(Buttons.DPadUp, rules.playerParameters[0].controller))
            {
                menuMove.Play(rules.gameOptions.effectsVolume, 0.0f, 0.0f);
                if ((--currentItem) < 0)
                {
                    currentItem = txMenuItems.Length - 1;
                }
            }
            if (input.IsNewButtonPress(Buttons.A, rules.playerParameters[0].controller) || input.IsNewButtonPress(Buttons.Start, rules.playerParameters[0].controller))
            {
                menuSelect.Play(rules.gameOptions.effectsVolume, 0.0f, 0.0f);
                // Exit returns straight away, so no further buttons are handled that frame. The
                // default case leaves gameType and players as they were.
                switch (currentItem)
                {
                    case (0):
                        rules.gameType = GameType.Campaign;
                        rules.persistent.players = 1;
                        break;
                    case (1):
                        rules.gameType = GameType.Campaign;
                        rules.persistent.players = 2;
                        break;
                    case (2):
                        rules.gameType = GameType.Survival;
                        rules.persistent.players = 1;
                        break;
                    case (3):
                        rules.gameType = GameType.Survival;
                        rules.persistent.players = 2;
                        break;
                    case (4):
                        ScreenManager.Game.Exit();
                        return;
                    default:
                        break;
                }
                // gameType and players have already been changed even when the message box keeps
                // the player on the menu.
                if (rules.gameType == GameType.Campaign)
                {
                    // Both conditions are cleared by the Back handler below, so campaign stays
                    // unavailable until a device is chosen again.
                    if (rules.playerParameters[0].isSaving == false || rules.playerParameters[0].storageDevice == null)
                    {
                        Guide.BeginShowMessageBox("Campaign Mode Unavailable", @"The campaign mode is unavailable as you have not selected a valid storage device. Please press the 'Back' button from the Main Menu to select a storage device", new[] { "Ok" }, 0, MessageBoxIcon.Error, null, null);
                    }
                    else
                    {
                        this.ExitScreen();
                        // A one-player campaign goes to save slot choice. Two players, in either
                        // mode, first go to PlayerTwoStartScreen.
                        if (rules.persistent.players == 1)
                        {
                            this.ScreenManager.AddScreen(new SaveSlotScreen(rules));
                        }
                        else
                        {
                            this.ScreenManager.AddScreen(new PlayerTwoStartScreen(rules));
                        }
                    }
                }
                else
                {
                    this.ExitScreen();
                    if (rules.persistent.players == 1)
                    {
                        // One-player survival goes to CampaignSelectScreen.
                        this.ScreenManager.AddScreen(new CampaignSelectScreen(rules));
                    }
                    else
                    {
                        this.ScreenManager.AddScreen(new PlayerTwoStartScreen(rules));
                    }
                }
            }
            // Y and B test press edges by hand against lastState, so each press adds one screen.
            // These screens are added on top without ExitScreen, so the menu stays underneath.
            if (currentState.Buttons.Y == ButtonState.Pressed && lastState.Buttons.Y == ButtonState.Released)
            {
                this.ScreenManager.AddScreen(new CreditsScreen());
                
            }
            if (currentState.Buttons.B == ButtonState.Pressed && lastState.Buttons.B == ButtonState.Released)
            {
                this.ScreenManager.AddScreen(new OptionsScreen(rules));

            }
            // && binds tighter than ||, so each shoulder's pressed-now and released-before pair is
            // tested as a unit. Either shoulder triggers the message.
            if (currentState.Buttons.RightShoulder == ButtonState.Pressed && lastState.Buttons.RightShoulder == ButtonState.Released || currentState.Buttons.LeftShoulder == ButtonState.Pressed && lastState.Buttons.LeftShoulder == ButtonState.Released)
            {
                // A message is only offered when player one's profile is signed in to Live and
                // communication is not blocked. Otherwise an alert box explains why.
                if (Gamer.SignedInGamers[rules.playerParameters[0].controller].IsSignedInToLive == true && Gamer.SignedInGamers[rules.playerParameters[0].controller].Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                {
                    string userMessage = @"I just wanted to tell you about a game that I've been playing called Ikaroids. You should give it a try! You can download it from the Indie Game section of the Xbox Marketplace.";
                    // Any exception from opening the compose UI is swallowed and the menu carries
                    // on.
                    try
                    {
                        Guide.ShowComposeMessage(rules.playerParameters[0].controller, userMessage, null);
                    }
                    catch (Exception e)
                    {

                    }
                }
                else
                {
                    Guide.BeginShowMessageBox("Insufficient Priveleges", @"The account you are using is unable to send messages to other Xbox Live users", new[] { "Ok" }, 0, MessageBoxIcon.Alert, null, null);
                }
            }
            // Back clears the storage choice and returns to the title screen, where a device can
            // be picked again.
            if (currentState.Buttons.Back == ButtonState.Pressed)
            {
                if (lastState.Buttons.Back != ButtonState.Pressed)
                { 
                    this.ExitScreen();
                    rules.playerParameters[0].isSaving = false;
                    rules.playerParameters[0].storageDevice = null;
                    this.ScreenManager.AddScreen(new TitleScreen());
                }
            }
            // In trial mode, all four pads (indices 0 to 3, cast to PlayerIndex) can open the
            // marketplace, not just player one's. If it cannot open, a warning box is shown
            // instead.
            if (Guide.IsTrialMode)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (input.CurrentGamePadStates[i].Buttons.X == ButtonState.Pressed)
                    {
                        if (input.LastGamePadStates[i].Buttons.X != ButtonState.Pressed)
                        {
                            try
                            {
                                Guide.ShowMarketplace((PlayerIndex)i);
                            }
                            catch (Exception e)
                            {
                                const string Title = "Cannot Access Xbox Live";
                                const string Message = "You must be using an Xbox Live account (and not a local gamer account) to purchase this game online. If you would like to purchase Ikaroids, please sign in with an Xbox Live Gamer Account.";
                                Guide.BeginShowMessageBox(Title, Message, new[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
                            }
                        }
                    }
                }
            }
            base.HandleInput(input);
        }
        
        public override void Draw(GameTime gameTime)
        {
            // Lazy layout: runs once on the first Draw, when the viewport is available.
            if (menuItemPositions == null)
            {
                positionMenuItems();
            }
            // TransitionAlpha fades the menu in over the one-second TransitionOnTime.
            Color colour = new Color(Color.White, TransitionAlpha);
            double t = gameTime.TotalGameTime.TotalSeconds;
            // sin(6t) + 1 runs from 0 to 2 with a period of 2π/6, about 1.05 seconds. It is used
            // as the alpha of the selection colour, so the highlight pulses.
            float pulsate = (float)Math.Sin(t * 6) + 1;
            Color pulsateColour = new Color(Color.Orange, TransitionAlpha);
            Color selectionColour = new Color(pulsateColour, pulsate);
    
            SpriteBatch sb = ScreenManager.SpriteBatch;
            // NonPremultiplied blending treats the colours' alpha as straight alpha, which is what
            // lets the alpha in colour and selectionColour fade the textures.
            sb.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            sb.Draw(txBackground, Vector2.Zero, colour);
            sb.Draw(txTitle, titlePosition, null, colour, 0.0f, titleOrigin, 0.90f, SpriteEffects.None, 0.0f);
            int i;
            // The selected item draws its "_over" texture in the pulsing orange; the others draw
            // plain in white. All are scaled to 0.9 about their centres.
            for (i = 0; i < txMenuItems.Length; i++)
            {
                if (i == currentItem)
                {
                    sb.Draw(txSelectedMenuItems[i], menuItemPositions[i], null, selectionColour, 0.0f, menuItemOrigins[i], 0.90f, SpriteEffects.None, 0.0f);
                }
                else
                {
                    sb.Draw(txMenuItems[i], menuItemPositions[i], null, colour, 0.0f, menuItemOrigins[i], 0.90f, SpriteEffects.None, 0.0f);
                }
            }
            // Button tips sit at fixed pixel positions, unlike the menu items, which are placed
            // relative to the viewport. The purchase tip only shows in trial mode, matching the X
            // handler.
            tipCredits.setColor(colour);
            tipCredits.setScale(0.9f);
            tipCredits.draw(sb, new Vector2(1070, 560));
            tipGameOptions.setScale(0.85f);
            tipGameOptions.setColor(colour);
            tipGameOptions.draw(sb, new Vector2(1070, 600));
            tipTellAFriend.setScale(0.85f);
            tipTellAFriend.setColor(colour);
            tipTellAFriend.draw(sb, new Vector2(1000, 640));
            tipChangeStorageDevice.setColor(colour);
            tipChangeStorageDevice.setScale(0.9f);
            tipChangeStorageDevice.draw(sb, new Vector2(290, 640));
            if (Guide.IsTrialMode)
            {
                tipBuyFullVersion.setColor(colour);
                tipBuyFullVersion.setScale(0.9f);
                tipBuyFullVersion.draw(sb, new Vector2(290, 90));
            }
            sb.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Places items on the horizontal centre of the viewport, 54 pixels apart, starting at 44%
        /// of its height. For a 1280x720 viewport, item 0 is centred at (640, 316.8) and item 4 at
        /// (640, 532.8), with the title at (640, 230.4). Origins are texture centres, so these
        /// positions are centres.
        /// </summary>
        private void positionMenuItems()
        {
            this.menuItemPositions = new Vector2[txMenuItems.Length];
            this.menuItemOrigins = new Vector2[txMenuItems.Length];
            for (int i = 0; i < txMenuItems.Length; i++)
            {
                this.menuItemPositions[i] = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 0.5f, ScreenManager.GraphicsDevice.Viewport.Height * 0.44f + (54 * i));
                this.menuItemOrigins[i] = new Vector2(txMenuItems[i].Width * 0.5f, txMenuItems[i].Height * 0.5f);
            }
            this.titlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 0.5f, ScreenManager.GraphicsDevice.Viewport.Height * 0.32f);
            this.titleOrigin = new Vector2(txTitle.Width * 0.5f, txTitle.Height * 0.5f);
        }
    }
}
