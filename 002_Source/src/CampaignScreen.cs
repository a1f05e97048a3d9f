/*
 * Presents the campaign map: each planet of the current campaign is drawn at its own coordinates,
 * and a side panel lists the selected planet's stages, its best saved score and button tips. The
 * constructor preselects the first stage that has no saved result. LoadContent flattens the
 * chapters into the planets list and caches each texture's centre in planetOrigins, so the two
 * lists share one index. HandleInput moves the planet and stage cursors, opens the marketplace,
 * returns to the main menu, or starts the chosen stage by setting rules.currentStage and pushing a
 * LoadingScreen. Draw reads the same cursors and saved results to dim locked stages.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class CampaignScreen : GameScreen
    {
        Texture2D txBackground;
        Sprite uiInfoPanel;
        Sprite uiTitle;
        /// <summary>
        /// Drawn only in trial mode while a planet other than the first is selected.
        /// </summary>
        Sprite uiTrialPanel;

        Song campaignSong;
        
        GameParameters rules;

        /// <summary>
        /// Every planet of every chapter, in chapter order; the index here is the same one the
        /// constructor's p counter produces.
        /// </summary>
        System.Collections.Generic.List<PlanetInfo> planets;
        /// <summary>
        /// Half the width and height of each planet texture, used as the draw origin so a planet's
        /// x and y mark its centre; for example, a 200x160 texture gives (100, 80).
        /// </summary>
        System.Collections.Generic.List<Vector2> planetOrigins;

        /// <summary>
        /// Index into planets; currentStage indexes that planet's stages list.
        /// </summary>
        protected int currentPlanet;
        protected int currentStage;

        /// <summary>
        /// Walks chapters, planets and stages in the same order that LoadContent uses to fill
        /// planets, so currentPlanet lands on a valid flat index. For example, with planets A
        /// (stages a1, a2) and B (b1), where a1 and a2 have results and b1 has none, the result is
        /// planet 1, stage 0. If every stage has a result, both stay 0.
        /// </summary>
        public CampaignScreen(GameParameters rules) : base()
        {
            this.rules = rules;
            currentPlanet = 0;
            currentStage = 0;
            int p = 0;
            // Cleared at the first stage without a result, so later unplayed stages do not
            // overwrite the choice.
            bool findingNextLevel = true;
            for (int i = 0; i < rules.getCurrentCampaign().chapters.Count; i++)
            {
                for (int j = 0; j < rules.getCurrentCampaign().chapters[i].planets.Count; j++)
                {
                    for (int k = 0; k < rules.getCurrentCampaign().chapters[i].planets[j].stages.Count; k++)
                    {
                        string id = rules.getCurrentCampaign().chapters[i].planets[j].stages[k].id;
                        if (findingNextLevel && !rules.persistent.campaignLevelResults.ContainsKey(id))
                        {
                            currentPlanet = p;
                            currentStage = k;
                            findingNextLevel = false;
                        }
                    }
                    // Counts planets across all chapters, not per chapter.
                    p++;
                }
            }
        }

        SoundEffect bleep01;
        SoundEffect bleep02;
        SoundEffect bleep03;

        Sprite tipSelectPlanet;
        Sprite tipSelectStage;
        Sprite tipStartMission;
        Sprite tipMainMenu;

        public override void LoadContent()
        {
            planets = new System.Collections.Generic.List<PlanetInfo>();
            planetOrigins = new System.Collections.Generic.List<Vector2>();
            txBackground = rules.game.Content.Load<Texture2D>("gfx/menu/survival/bg");
            uiTitle = new Sprite(rules.game.Content.Load<Texture2D>("gfx/menu/campaign/title"), 1);
            uiInfoPanel = new Sprite(rules.game.Content.Load<Texture2D>("gfx/menu/campaign/rightpanel"), 1);
            uiTrialPanel = new Sprite(rules.game.Content.Load<Texture2D>("gfx/menu/campaign/trialpanel"), 1);
            campaignSong = rules.game.Content.Load<Song>("music/menu/campaign");
            bleep01 = rules.game.Content.Load<SoundEffect>("sfx/menu/bleep01");
            bleep02 = rules.game.Content.Load<SoundEffect>("sfx/menu/bleep02");
            bleep03 = rules.game.Content.Load<SoundEffect>("sfx/menu/bleep03");

            for (int i = 0; i < rules.getCurrentCampaign().chapters.Count; i++)
            {
                for (int j = 0; j < rules.getCurrentCampaign().chapters[i].planets.Count; j++)
                {
                    // Writes the loaded texture back into the campaign's PlanetInfo itself, which
                    // is the same object added to planets.
                    rules.getCurrentCampaign().chapters[i].planets[j].texture = rules.game.Content.Load<Texture2D>("gfx/campaign/" + rules.getCurrentCampaign().chapters[i].planets[j].textureName);
                    planets.Add(rules.getCurrentCampaign().chapters[i].planets[j]);
                    planetOrigins.Add(new Vector2(rules.getCurrentCampaign().chapters[i].planets[j].texture.Width * 0.5f, rules.getCurrentCampaign().chapters[i].planets[j].texture.Height * 0.5f));
                }
            }

            tipMainMenu = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/b-main-menu"), 1);
            tipSelectPlanet = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/lr-select-planet"), 1);
            tipSelectStage = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/ud-select-stage"), 1);
            tipStartMission = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/a-start-mission"), 1);
            tipMainMenu.setScale(0.95f);
            tipSelectPlanet.setScale(0.95f);
            tipSelectStage.setScale(0.95f);
            tipStartMission.setScale(0.95f);

            if (rules.gameOptions.playMusic)
            {
                MediaPlayer.Volume = rules.gameOptions.musicVolume;
                MediaPlayer.Play(campaignSong);
            }

            // Persists saved data and resets per-level parameters before any stage is picked from
            // this screen.
            rules.SaveGame();
            rules.resetParametersBeforeLevel();
            base.LoadContent();
        }

        public override void HandleInput(InputState input)
        {
            GamePadState current = input.CurrentGamePadStates[(int)rules.playerParameters[0].controller];
            GamePadState last = input.LastGamePadStates[(int)rules.playerParameters[0].controller];

            int c;
            // Checks every gamepad, not only player 0's controller, and edge-detects X against the
            // previous frame's state. The marketplace opens for that pad's player index, and the
            // early return skips all other input for this frame.
            for (c = 0; c < input.CurrentGamePadStates.Length; c++)
            {
                GamePadButtons buttons = input.CurrentGamePadStates[c].Buttons;
                if (buttons.X == ButtonState.Pressed && input.LastGamePadStates[c].Buttons.X != ButtonState.Pressed)
                {
                    try
                    {
                        Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace((PlayerIndex)c);
                    }
                    catch (System.Exception e)
                    {
                        string title = "Cannot Access Xbox Live";
                        string message = "You must be using an Xbox Live account (and not a local gamer account) to purchase this game online. If you would like to purchase Ikaroids, please sign in with an Xbox Live Gamer Account.";
                        Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox(title, message, new string[] { "OK" }, 0, Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Warning, null, null);
                    }
                    base.HandleInput(input);
                    return;
                }
            }

            if (input.IsNewButtonPress(Buttons.DPadRight, (PlayerIndex)rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickRight, rules.playerParameters[0].controller, 0.5f))
            {
                // Wraps past the last planet to 0; for example, with 5 planets, 4 becomes 0. The
                // stage resets because the new planet may have fewer stages.
                if(++currentPlanet >= planets.Count)
                {
                    currentPlanet = 0;
                }
                currentStage = 0;
                bleep03.Play(rules.gameOptions.effectsVolume, 0, 0);
            }
            if (input.IsNewButtonPress(Buttons.DPadLeft, (PlayerIndex)rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickLeft, rules.playerParameters[0].controller, 0.5f))
            {
                // Wraps from 0 to the last planet.
                if(--currentPlanet < 0)
                {
                    currentPlanet = planets.Count - 1;
                }
                currentStage = 0;
                bleep03.Play(rules.gameOptions.effectsVolume, 0, 0);
            }
 
            if (input.IsNewButtonPress(Buttons.DPadUp, (PlayerIndex)rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickUp, rules.playerParameters[0].controller, 0.5f))
            {
                // Clamps at the first stage; the bleep still plays even when the cursor does not
                // move.
                if(--currentStage < 0)
                {
                    currentStage = 0;
                }
                bleep01.Play(rules.gameOptions.effectsVolume, 0, 0);
            }
            if (input.IsNewButtonPress(Buttons.DPadDown, (PlayerIndex)rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickDown, rules.playerParameters[0].controller, 0.5f))
            {
                // Down moves only when the current stage already has a saved result, so the cursor
                // can reach at most the first unplayed stage. With stages 0 and 1 done and stage 2
                // not, the cursor goes 0→1→2 and then stops.
                if(rules.persistent.campaignLevelResults.ContainsKey(planets[currentPlanet].stages[currentStage].id))
                {
                    if(++currentStage >= planets[currentPlanet].stages.Count)
                    {
                        currentStage = planets[currentPlanet].stages.Count - 1;
                    }
                    bleep01.Play(rules.gameOptions.effectsVolume, 0, 0);
                }
            }
            if (input.IsNewButtonPress(Buttons.B, (PlayerIndex)rules.playerParameters[0].controller))
            {
                bleep02.Play(rules.gameOptions.effectsVolume, 0, 0);
                // Clears the whole screen stack and pushes a fresh main menu instead of popping
                // back.
                this.ScreenManager.RemoveAllScreens();
                this.ScreenManager.AddScreen(new MainMenuScreen(rules));
            }
            if (input.IsNewButtonPress(Buttons.A, (PlayerIndex)rules.playerParameters[0].controller) || input.IsNewButtonPress(Buttons.Start, (PlayerIndex)rules.playerParameters[0].controller))
            {
                // The predecessor is the previous stage on this planet or, at stage 0, the last
                // stage of the previous planet. An empty string means there is no predecessor,
                // which happens only for the first stage of the first planet, and that stage is
                // always playable.
                string last_stage = "";
                if (currentStage > 0)
                {
                    last_stage = planets[currentPlanet].stages[currentStage - 1].id;
                }
                else if (currentPlanet > 0)
                {
                    last_stage = planets[currentPlanet - 1].stages[planets[currentPlanet - 1].stages.Count - 1].id;
                }
                if (last_stage.Length == 0 || (last_stage.Length > 0 && rules.persistent.campaignLevelResults.ContainsKey(last_stage)))
                {
                    // In trial mode, only the first planet can be started.
                    if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode == false || currentPlanet <= 0)
                    {
                        ExitScreen();
                        // Assigned before the LoadingScreen is built from rules, so the chosen
                        // stage is already in rules when that screen receives it.
                        rules.currentStage = planets[currentPlanet].stages[currentStage];
                        this.ScreenManager.AddScreen(new LoadingScreen(rules));
                        bleep02.Play(rules.gameOptions.effectsVolume, 0, 0);
                    }
                }
            }

            base.HandleInput(input);
        }
        public override void Draw(GameTime gameTime)
        {
            // The default panel centre is on the left.
            Vector2 center = new Vector2(364, 360);
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(txBackground, Vector2.Zero, Color.White);

            int i;
            Color col;
            
            for (i = 0; i < planets.Count; i++)
            {
                // The selected planet is drawn fully opaque and the others at 0.6 alpha.
                col = i == currentPlanet ? new Color(Color.White, 1.0f) : new Color(Color.White, 0.6f);
                spriteBatch.Draw(planets[i].texture, new Vector2(planets[i].x, planets[i].y), null, col, 0, planetOrigins[i], planets[i].scale, SpriteEffects.None, 0);
            }

            // When the selected planet's x is below 640, the panel moves to the right, so it sits
            // on the side opposite the planet.
            if (planets[currentPlanet].x < 640)
            {
                center = new Vector2(916, 360);
            }
            uiInfoPanel.draw(spriteBatch, center);
            uiTitle.draw(spriteBatch, new Vector2(640, 90));

            double seconds = gameTime.TotalGameTime.TotalSeconds;
            // Ranges from 0 to 2 with a period of 2π/6, about 1.05 seconds, and is used as the
            // alpha of the selected stage title to make it pulse.
            float scaler = (float)System.Math.Sin(seconds * 6) + 1;

            Vector2 mv, position;

            for (i = 0; i < planets[currentPlanet].stages.Count; i++)
            {
                mv = this.ScreenManager.Font.MeasureString(planets[currentPlanet].stages[i].title) / 2;
                // Rows start 30 pixels below the panel centre and are spaced 40 pixels apart;
                // stage 2 is drawn at center + (0, 110).
                position = center + new Vector2(0, 30) + i * new Vector2(0, 40);
                col = i == currentStage ? new Color(Color.Orange, scaler) : new Color(Color.White, 0.8f);

                string last_stage = "";
                if (i > 0)
                {
                    last_stage = planets[currentPlanet].stages[i - 1].id;
                }
                else if (currentPlanet > 0)
                {
                    last_stage = planets[currentPlanet - 1].stages[planets[currentPlanet - 1].stages.Count - 1].id;
                }
                // Uses the same unlock rule as HandleInput. Locked rows, and every row of a planet
                // past the first in trial mode, get alpha 0.4. This replaces the pulse on a
                // selected locked row.
                if (last_stage.Length > 0 && !rules.persistent.campaignLevelResults.ContainsKey(last_stage))
                {
                    col = new Color(col, 0.4f);
                }
                else if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode == true && currentPlanet > 0)
                {
                    col = new Color(col, 0.4f);
                }

                spriteBatch.DrawString(this.ScreenManager.Font, planets[currentPlanet].stages[i].title, position, col, 0.0f, mv, 1.0f, SpriteEffects.None, 0.0f);
            }

            // -1 means the selected stage has no saved result, and then no score line is drawn.
            int highestScore = -1;
            if (rules.persistent.campaignLevelResults.ContainsKey(planets[currentPlanet].stages[currentStage].id))
            {
                highestScore = rules.persistent.campaignLevelResults[planets[currentPlanet].stages[currentStage].id].score;
            }
            if (highestScore > -1)
            {
                // The "#,0" format groups thousands with the current culture's separator, e.g.
                // 12345 → "12,345".
                string scoreTitle = "Highest Score - " + highestScore.ToString("#,0");
                Vector2 scoreTitleMiddle = this.ScreenManager.Font.MeasureString(scoreTitle) / 2;
                Color scoreTitleColor = new Color(Color.White, 0.8f);
                spriteBatch.DrawString(this.ScreenManager.Font, scoreTitle, center - new Vector2(0, 40), scoreTitleColor, 0.0f, scoreTitleMiddle, 1.0f, SpriteEffects.None, 0.0f);
            }

            // The planet name is centred 120 pixels above the panel centre; the score line is 40
            // above it.
            Vector2 planetPosition = center + new Vector2(0, -120);
            Vector2 planetTitleMiddle = this.ScreenManager.Font.MeasureString(planets[currentPlanet].title) / 2;
            spriteBatch.DrawString(this.ScreenManager.Font, planets[currentPlanet].title, planetPosition, Color.Orange, 0.0f, planetTitleMiddle, 1.0f, SpriteEffects.None, 0.0f);

            tipSelectPlanet.draw(spriteBatch, new Vector2(260, 630));
            tipSelectStage.draw(spriteBatch, new Vector2(540, 630));
            tipStartMission.draw(spriteBatch, new Vector2(820, 630));
            tipMainMenu.draw(spriteBatch, new Vector2(1060, 630));

            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode == true && currentPlanet > 0)
            {
                Vector2 pos = new Vector2(780, 360);
                // Moves the trial panel left when the planet is on the left, matching the side
                // switch of the info panel.
                if (planets[currentPlanet].x < 640) pos = new Vector2(500, 360);
                uiTrialPanel.draw(spriteBatch, pos);
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
