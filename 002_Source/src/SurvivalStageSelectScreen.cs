/*
 * Shows the survival stages as a grid of planet icons that the first player's controller moves
 * through, with a side panel giving the selected stage's best run. The constructor loads the saved
 * game and builds the score code text once, and Draw then only reads it. HandleInput moves the
 * selection with wrap-around, starts the chosen stage through the ship select screen, or returns
 * to the main menu. In trial mode, stages after the first are drawn with a trial planet and open
 * the marketplace instead of starting. With one player, X explains score codes and Y sends a brag
 * message.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Ikaroids
{
    class SurvivalStageSelectScreen : GameScreen
    {
        Texture2D txBackground, txTech;
        Texture2D[] txPlanets, txPlanetsSelected;
        Texture2D txTrialPlanet, txTrialPlanetSelected;

        SpriteFont headerFont;

        SoundEffect menuMove;
        SoundEffect menuSelect;

        GameParameters rules;

        Sprite uiLargePanel;
        Sprite uiTitle;

        Sprite tipSelect;
        Sprite tipMainMenu;
        Sprite tipScoreCodes;
        Sprite tipBrag;

        int currentSelection;
        /// <summary>
        /// Indexed the same way as survivalStages; a slot holds an encoded score or the placeholder
        /// text.
        /// </summary>
        string[] scoreCodes = new string[9]; //max stages v1

        public SurvivalStageSelectScreen(
            GameParameters rules)
        {
            // Starts on the first stage, which is the one stage that trial mode leaves playable.
            currentSelection = 0;
            this.rules = rules;
            // Loads the saved game before the loop below reads survivalLevelResults from
            // rules.persistent.
            rules.LoadGame(rules.persistent.players, 99);
            rules.resetParametersBeforeLevel();

            // Builds the codes here, once, so Draw can show the selected stage's code without
            // encoding it every frame.
            for (int i = 0; i < 9; i++)
            {
                if (rules.persistent.survivalLevelResults.ContainsKey(rules.getCurrentCampaign().survivalStages[i].id))
                {
                    LevelResult result = rules.persistent.survivalLevelResults[rules.getCurrentCampaign().survivalStages[i].id];
                    // Uses the gamertag signed in on player one's controller, the saved score, the
                    // level time truncated to whole seconds, and the stage id.
                    ScoreRecord record = new ScoreRecord(
                        Gamer.SignedInGamers[ rules.playerParameters[0].controller ].Gamertag,
                        result.score,
                        (int)result.levelTime,
                        rules.getCurrentCampaign().survivalStages[i].id);
                    scoreCodes[i] = ScoreEncoder.EncodeScoreRecord(record);
                }
                else
                {
                    scoreCodes[i] = "No High Score Set";
                }
            }

        }
        /// <summary>
        /// Load graphics content for the game screen.
        /// </summary>
        public override void LoadContent()
        {
                txBackground = rules.game.Content.Load<Texture2D>("gfx/menu/survival/bg");
                txTech = rules.game.Content.Load<Texture2D>("gfx/menu/survival/tech");
                headerFont = ScreenManager.Game.Content.Load<SpriteFont>("fonts/header1");

                uiTitle = new Sprite(rules.game.Content.Load<Texture2D>("gfx/menu/survival/title"),1);
                uiLargePanel = new Sprite( rules.game.Content.Load<Texture2D>("gfx/menu/survival/rightpanel-smaller"),1);

                tipMainMenu = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/b-mainmenu"),1);
                tipMainMenu.setSpriteOrigin(new Vector2(0, 0));

                tipSelect = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/a-select"),1);
                tipSelect.setSpriteOrigin(new Vector2(0, 0));

                tipBrag = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/y-brag-to-a-friend"),1);
                tipBrag.setSpriteOrigin(new Vector2(0, 0));

                tipScoreCodes = new Sprite(rules.game.Content.Load<Texture2D>("gfx/tips/x-about-score-codes"),1);
                tipScoreCodes.setSpriteOrigin(new Vector2(0, 0));

                // Sized to the campaign's stage count, so Draw can index both arrays by the stage
                // index.
                txPlanets = new Texture2D[rules.getCurrentCampaign().survivalStages.Count];
                txPlanetsSelected = new Texture2D[rules.getCurrentCampaign().survivalStages.Count];
                // Each stage has two icons: the plain file and the same name with "_over", which
                // Draw uses for the highlighted stage.
                for (int i = 0; i < rules.getCurrentCampaign().survivalStages.Count; i++)
                {
                    txPlanets[i] = rules.game.Content.Load<Texture2D>("gfx/menu/survival/" + rules.getCurrentCampaign().survivalStages[i].iconFile);
                    txPlanetsSelected[i] = rules.game.Content.Load<Texture2D>("gfx/menu/survival/"+ rules.getCurrentCampaign().survivalStages[i].iconFile +"_over");
                }

                txTrialPlanet = rules.game.Content.Load<Texture2D>("gfx/menu/survival/planet_trial");
                txTrialPlanetSelected = rules.game.Content.Load<Texture2D>("gfx/menu/survival/planet_trial_over");

                menuMove = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep01");
                menuSelect = ScreenManager.Game.Content.Load<SoundEffect>("sfx/menu/bleep02");

            base.LoadContent();
        }

           /// <summary>
           /// Adds no behaviour of its own; all selection changes happen in HandleInput.
           /// </summary>
           public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Reads only player one's controller for navigation and menu actions. The stages form a
        /// grid three columns wide, matching the layout in Draw, so left and right step by one and
        /// up and down step by three, each wrapping around the stage count.
        /// </summary>
        public override void HandleInput(InputState input)
               {

                if (input.IsNewButtonPress(Buttons.DPadLeft,rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickLeft,rules.playerParameters[0].controller,0.5f) )
                {
                    menuMove.Play(rules.gameOptions.effectsVolume, 0, 0);
                
                    // Wraps from the first stage to the last, for example 0 - 1 = -1, plus 9
                    // stages gives 8.
                    if ((currentSelection -= 1) < 0)
                    {
                        currentSelection += rules.getCurrentCampaign().survivalStages.Count;
                    }
                }

                if (input.IsNewButtonPress(Buttons.DPadUp, rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickUp, rules.playerParameters[0].controller, 0.5f))
                {
                    menuMove.Play(rules.gameOptions.effectsVolume, 0, 0);
                    // Moves up one row; for example with 9 stages, 1 - 3 = -2, plus 9 gives 7, the
                    // same column in the bottom row.
                    currentSelection -= 3;
                    if (currentSelection < 0)
                    {
                        currentSelection += rules.getCurrentCampaign().survivalStages.Count;
                    }
                }

                if (input.IsNewButtonPress(Buttons.DPadRight, rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickRight, rules.playerParameters[0].controller, 0.5f))
                {
                    menuMove.Play(rules.gameOptions.effectsVolume, 0, 0);
                    // Modulo wraps the last stage back to the first, for example (8 + 1) % 9 = 0.
                    currentSelection = (currentSelection + 1) % rules.getCurrentCampaign().survivalStages.Count;
                }

                if (input.IsNewButtonPress(Buttons.DPadDown, rules.playerParameters[0].controller) || input.IsNewThumbstickOverThreshold(Buttons.LeftThumbstickDown, rules.playerParameters[0].controller, 0.5f))
                {
                    menuMove.Play(rules.gameOptions.effectsVolume, 0, 0);
                    // Moves down one row with wrap, for example (7 + 3) % 9 = 1.
                    currentSelection = (currentSelection + 3) % rules.getCurrentCampaign().survivalStages.Count;
                }

                if (
                    input.IsNewButtonPress(Buttons.A, rules.playerParameters[0].controller) ||
                    input.IsNewButtonPress(Buttons.Start, rules.playerParameters[0].controller))
                {
                    // In trial mode only the first stage can be started, so choosing any other
                    // stage goes to the marketplace instead.
                    if ( currentSelection > 0  && Guide.IsTrialMode )
                    {
                        //check for pressing start or A for any controller
                        for (int i = 0; i < 4; i++)
                        {
                            // Scans all four pads and opens the marketplace for the first pad
                            // found holding A or Start; the break stops after that pad.
                            if (input.CurrentGamePadStates[i].Buttons.A == ButtonState.Pressed ||
                                input.CurrentGamePadStates[i].Buttons.Start == ButtonState.Pressed)
                            {
                                try
                                {
                                    Guide.ShowMarketplace( (PlayerIndex) i );
                                }
                                catch (Exception) { //user is not signed up for Xbox Live

                                    string title = "Cannot Access Xbox Live";
                                    string description = "You must be using an Xbox Live account (and not a local gamer account) to purchase this game online. If you would like to purchase Ikaroids, please sign in with an Xbox Live Gamer Account.";
                                    string[] buttons = {"OK"};
                                    Guide.BeginShowMessageBox(title, description, buttons, 0, MessageBoxIcon.Warning, null, null);

                                }
                                break;
                            }
                        }
                    }
                    else { 
                        // The first two stages always start on Easy difficulty.
                        if (currentSelection < 2)
                        {
                            rules.persistent.difficulty = GameDifficulty.Easy;
                        }

                        menuSelect.Play(rules.gameOptions.effectsVolume, 0, 0);
                        // The stage is stored in rules.currentStage before the ship select screen
                        // is built from the same rules object.
                        ExitScreen();
                        rules.currentStage = rules.getCurrentCampaign().survivalStages[currentSelection];
                        ScreenManager.AddScreen(new ShipSelectScreen(rules));
                    }
                }

                if (input.MenuCancel)
                {
                    menuSelect.Play(rules.gameOptions.effectsVolume, 0, 0);
                    // Clears the whole screen stack before adding the main menu, so no earlier
                    // screens stay underneath it.
                    ScreenManager.RemoveAllScreens();
                    ScreenManager.AddScreen(new MainMenuScreen(rules));
                }

                //help my score code
                if (rules.persistent.players == 1)
                {
                    // X and Y work only in single-player games, the same condition under which
                    // Draw shows their tips and the score code.
                    if (input.IsNewButtonPress(Buttons.X, rules.playerParameters[0].controller))
                    {

                        string title = "About High Score Codes";
                        string description = "You can upload a record of your highest score to the Ikaroids website to compare with other players around the globe.\n\n";
                        description += "To register your score or see scores other players are getting, visit the Ikaroids webiste at;\n\nhttp://scores.example/ikaroids/";

                        string[] buttons = { "OK" };
                        Guide.BeginShowMessageBox(title, description, buttons, 0, MessageBoxIcon.None, null, null);


                    }

                    //brag to a friend
                    if (input.IsNewButtonPress(Buttons.Y, rules.playerParameters[0].controller))
                    {
                        //only if local player is loggged in
                        if (Gamer.SignedInGamers[rules.playerParameters[0].controller].IsSignedInToLive && Gamer.SignedInGamers[rules.playerParameters[0].controller].Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                        {

                            //only if there is a record for this stage
                            if (rules.persistent.survivalLevelResults.ContainsKey(rules.getCurrentCampaign().survivalStages[currentSelection].id))
                            {
                                LevelResult result = rules.persistent.survivalLevelResults[rules.getCurrentCampaign().survivalStages[currentSelection].id];

                                // Truncates levelTime to whole seconds; for example 125.7 becomes
                                // 125 s, shown below as "02 mins and 05 secs".
                                TimeSpan s = new TimeSpan(0, 0, 0, (int)result.levelTime, 0);

                                string bragString = "Can you beat my score on Ikaroids? \n\n";
                                bragString += "On " + result.dateTime.ToShortDateString() + " ";               //date
                                // The "#,0" format adds group separators, for example 1234567
                                // becomes "1,234,567" under a culture that uses commas.
                                bragString += "I scored " + result.score.ToString("#,0") + " points ";       //score
                                bragString += "on '" + rules.getCurrentCampaign().survivalStages[currentSelection].title + "' "; //stage name
                                bragString += "by getting " + result.kills + " kills "; //kills
                                bragString += "in " + Math.Floor(s.TotalMinutes).ToString("00")+ " mins and " + s.Seconds.ToString("00") + " secs.";                     //survival time


                                // Any exception from opening the compose message is caught and
                                // ignored, so the player gets no message in that case.
                                try
                                {
                                    Guide.ShowComposeMessage(rules.playerParameters[0].controller, bragString, null);
                                }
                                catch (Exception) { }

                            }
                            else
                            {
                                string title = "Nothing to brag about yet!";
                                string description = "You have not got a recorded high score on this stage yet and so have nothing to brag about. Come back later when you have a great score to share with your friends.";
                                string[] buttons = { "Ok" };
                                Guide.BeginShowMessageBox(title, description, buttons, 0, MessageBoxIcon.Alert, null, null);    
                            }
                        }
                        else
                        {
                            string title = "Insufficient Priveleges";
                            string description = "The account you are using is unable to send messages to other Xbox Live users";
                            string[] buttons = { "Ok" };
                            Guide.BeginShowMessageBox(title, description, buttons, 0, MessageBoxIcon.Alert, null, null);
                        }
                    }
                    //brag end
                }

            base.HandleInput(input);
        }

        /// <summary>
        /// Every colour takes its alpha from TransitionAlpha, so the whole screen fades in and out
        /// with the screen transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float uiScale = 0.95f;
            Color fontColour = new Color(Color.White, TransitionAlpha);
            Color headerFontColour = new Color(Color.Orange, TransitionAlpha);

            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            batch.Draw(txBackground, Vector2.Zero, fontColour);
            batch.Draw(txTech, new Vector2(16, 0), fontColour);

            uiTitle.setColor(fontColour);
            uiTitle.draw(batch,new Vector2(640, 74));

            for (int i = 0; i < rules.getCurrentCampaign().survivalStages.Count; i++)
            {
                // Places stages three to a row, 180 px apart; for example stage 5 has column 5 % 3
                // = 2 and row 5 / 3 = 1, giving (490, 302).
                Vector2 pos = new Vector2(130 + ((i % 3)) * 180, 122 + (float)Math.Floor((float)(i / 3)) * 180);

                if (currentSelection == i)
                {
                    // Same lock as in HandleInput: in trial mode every stage after the first is
                    // drawn with the trial planet, highlighted or not.
                    if (Guide.IsTrialMode && i > 0)
                    {
                        batch.Draw(txTrialPlanetSelected, pos, null, fontColour, 0f, Vector2.Zero, uiScale, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        batch.Draw(txPlanetsSelected[i], pos, null, fontColour, 0f, Vector2.Zero, uiScale, SpriteEffects.None, 0f);
                    }
                }
                else
                {
                    if(Guide.IsTrialMode && i > 0)
                    {
                        batch.Draw(txTrialPlanet, pos, null, fontColour, 0f, Vector2.Zero, uiScale, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        batch.Draw(txPlanets[i], pos, null, fontColour, 0f, Vector2.Zero, uiScale, SpriteEffects.None, 0f);    
                    }
                    
                }
            }

            uiLargePanel.setColor(fontColour);
            uiLargePanel.draw(batch, new Vector2(930, 304));

            tipSelect.setColor(fontColour);
            tipSelect.draw(batch, new Vector2(740, 550));

            tipMainMenu.setColor(fontColour);
            tipMainMenu.draw(batch, new Vector2(740, 600));

            if (rules.persistent.players == 1)
            {
                tipScoreCodes.setColor(fontColour);
                tipScoreCodes.draw(batch, new Vector2(740, 500));
            }


            if (rules.persistent.players == 1)
            {
                tipBrag.setColor(fontColour);
                tipBrag.draw(batch, new Vector2(740, 450));
            }

            batch.DrawString(ScreenManager.Font, rules.getCurrentCampaign().survivalStages[currentSelection].title, new Vector2(750, 140), headerFontColour);

            // These N/A defaults stay when the selected stage has no saved result, and the code
            // line stays empty.
            string dateString = "Best Run: N/A";
            string scoreString = "Score: N/A";
            string killsString = "Kills: N/A";
            string timeString = "Survival Time: N/A";
            string codeString = "";

            if (rules.persistent.survivalLevelResults.ContainsKey(rules.getCurrentCampaign().survivalStages[currentSelection].id))
            {
                LevelResult result = rules.persistent.survivalLevelResults[rules.getCurrentCampaign().survivalStages[currentSelection].id];

                // Uses the same whole-second conversion as the brag message, so 125 s shows as
                // "02:05".
                TimeSpan s = new TimeSpan(0, 0, 0, (int)result.levelTime, 0);

                dateString = "Best Run: " + result.dateTime.ToShortDateString();
                scoreString = "Score: " + result.score.ToString("#,0");
                killsString = "Kills: " + result.kills;
                timeString = "Survival Time: " + Math.Floor(s.TotalMinutes).ToString("00") + ":" + s.Seconds.ToString("00");

                if (rules.persistent.players == 1)
                {
                    // Reads the code built in the constructor instead of encoding it again.
                    codeString = "Code: " + scoreCodes[currentSelection];
                }
            }

            batch.DrawString(ScreenManager.Font, dateString, new Vector2(750, 210), fontColour);
            batch.DrawString(ScreenManager.Font, scoreString, new Vector2(750, 250), fontColour);
            batch.DrawString(ScreenManager.Font, killsString, new Vector2(750, 290), fontColour);
            batch.DrawString(ScreenManager.Font, timeString, new Vector2(750, 330), fontColour);
            
            
            batch.DrawString(ScreenManager.Font, codeString, new Vector2(750, 370), fontColour);
            
            batch.End();

            base.Draw(gameTime);
        }


    }
}
