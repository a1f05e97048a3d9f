/*
 * Shows a loading screen with browsable info tabs while a background thread builds the next world.
 * Once the screen has transitioned on, Update starts the thread, which loads the current stage
 * file from the campaign folder, precaches it and raises the finished flag. Draw then swaps the
 * loading title for a ready title and a blinking press-A prompt. HandleInput lets player one page
 * through tabs with the shoulder buttons and, after loading, replaces this screen with a game
 * screen built from the loaded world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Ikaroids
{
    class LoadingScreen : GameScreen
    {
        Texture2D backgroundTexture;

        Sprite titleLoading;
        Sprite titleReady;
        Sprite tipPressA;
        Sprite tipNext;
        Sprite tipPrevious;

        Sprite[] tabs;

        Vector2 tabPosition;
        Vector2 loadingPosition;
        Vector2 tipPosition;

		GameParameters parameters;
        World world;
        System.Threading.Thread loadingThread;

		/// <summary>
		/// Written by the loading thread and read by the draw and input code on the game thread; it
		/// only ever changes from false to true.
		/// </summary>
		bool loadingFinished;
        bool loadingStarted;
        /// <summary>
        /// Seconds since this screen began updating; drives the blink of the press-A prompt.
        /// </summary>
        double timer;
        /// <summary>
        /// Index into tabs, held between 0 and tabs.Length - 1 by the wraparound in HandleInput.
        /// </summary>
        int currentTab;

        public LoadingScreen(GameParameters rules)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

			this.parameters = rules;
            currentTab = 0;
            timer = 0;
        }

        public override void LoadContent()
        {
            backgroundTexture = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/bg2");

            titleLoading = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/loading/label_loading"), 1);
            titleReady = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/loading/title_ready"), 1);
            tipNext = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/rb-next"), 1);
            tipPrevious = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/lb-previous"), 1);
            tipPressA = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/loading/tip_press_a"), 1);

            // Five tab images, info_tab1 to info_tab5, are loaded; this length also sets the wrap
            // range for tab paging.
            tabs = new Sprite[5];

            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i] = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/loading/info_tab" + (i + 1)),1);
            }

            loadingPosition = new Vector2(640, 90);
            tipPosition = new Vector2(640, 630);
            tabPosition = new Vector2(640, 360);

			loadingFinished = false;
            loadingStarted = false;
            base.LoadContent();
        }

        public void loadThread()
        {
            // The path is the campaign folder plus the stage file name, joined with a forward
            // slash.
            string worldToLoad = parameters.getCurrentCampaign().folderPath + "/" + parameters.currentStage.file;
            world = WorldManager.loadWorld(ScreenManager.Game,parameters,worldToLoad);
            world.doPrecache();
            // Set only after precaching, so the world is fully prepared before the game screen can
            // be created from it.
            loadingFinished = true;
        }

        public override void Draw(GameTime gameTime)
        {
            Color fadeColour = new Color(Color.White, TransitionAlpha);
            
            this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            this.ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, fadeColour);

            if (loadingFinished == false)
            {
                titleLoading.setColor(fadeColour);
                titleLoading.setScale(0.9f);
                titleLoading.draw(this.ScreenManager.SpriteBatch, loadingPosition);
            }
            else
            {
                titleReady.setColor(fadeColour);
                titleReady.setScale(0.9f);
                titleReady.draw(this.ScreenManager.SpriteBatch, loadingPosition);

                // timer * 1.6, truncated, changes parity every 0.625 s, so the prompt alternates
                // 0.625 s shown and 0.625 s hidden; e.g. timer 0.7 gives 1, hidden.
                if ((int)(timer * 1.6) % 2 == 0)
                {
                    tipPressA.setColor(fadeColour);
                    tipPressA.setScale(0.65f);
                    tipPressA.draw(this.ScreenManager.SpriteBatch, tipPosition);
                }
            }
                // The current tab and both paging hints are drawn whether or not loading has
                // finished.
                tabs[currentTab].setColor(fadeColour);
                tabs[currentTab].draw(this.ScreenManager.SpriteBatch, tabPosition);

                tipNext.setColor(fadeColour);
                tipNext.setScale(0.9f);
                tipNext.draw(this.ScreenManager.SpriteBatch, tipPosition + new Vector2(360,0));

                tipPrevious.setColor(fadeColour);
                tipPrevious.setScale(0.9f);
                tipPrevious.draw(this.ScreenManager.SpriteBatch, tipPosition - new Vector2(360, 0));

              

            this.ScreenManager.SpriteBatch.End();
            
            base.Draw(gameTime);
        }



        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            timer += gameTime.ElapsedGameTime.TotalSeconds;
            // Waiting for TransitionPosition to reach zero delays the load until the screen has
            // fully transitioned on.
            if (loadingStarted == false && TransitionPosition == 0)
            {
                loadingStarted = true;
                loadingThread = new System.Threading.Thread(new System.Threading.ThreadStart(loadThread));
                // As a background thread, it does not keep the process alive if the game exits
                // mid-load.
                loadingThread.IsBackground = true;
                loadingThread.Start();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsNewButtonPress(Buttons.Start, parameters.playerParameters[0].controller) ||
                input.IsNewButtonPress(Buttons.A, parameters.playerParameters[0].controller)) //player
            {
                // The IsExiting check keeps a repeated press during the exit transition from
                // adding a second game screen.
                if (loadingFinished == true && IsExiting == false)
                {

					try
					{
                        this.loadingThread.Abort();
					}
					catch(Exception)
					{

					}
                    this.loadingThread = null;
                    base.ExitScreen();
                    ScreenManager.AddScreen(new IkaroidsGameScreen(parameters,world));
                }
            }

            if (input.IsNewButtonPress(Buttons.RightShoulder, parameters.playerParameters[0].controller))
            {
                currentTab++;
                if (currentTab >= tabs.Length)
                {
                    currentTab = 0;
                }
            }

            if (input.IsNewButtonPress(Buttons.LeftShoulder, parameters.playerParameters[0].controller))
            {
                currentTab--;
                if (currentTab < 0)
                {
                    currentTab = tabs.Length - 1;
                }
            }

            base.HandleInput(input);
        }
    }
}
