/*
 * A pop-up screen for the end of a stage. It decides whether any player survived, records the
 * stage result in the persistent data, and shows score, kills and time. On confirm it replaces
 * every screen with the next menu. The constructor works out the survival flag and builds an
 * encoded score record. LoadContent picks the background from that flag, stores the result and
 * saves, and HandleInput routes on game type and whether the stage is final.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace Ikaroids
{
    /// <summary>
    /// The game over screen comes up over the top of the game,
    /// showing the player's results and saving them.
    /// </summary>
    class GameOverScreen : GameScreen
    {
        Sprite sprTipContinue;
        Texture2D txBackground;
        GameParameters parameters;
        ScoreRecord scoreRecord;
        string encodedScore;

        bool newHighScore;

        /// <summary>
        /// True when at least one playing player left the game alive. Any player count other than 1
        /// or 2 leaves it false.
        /// </summary>
        bool leftPlayAlive;

        public GameOverScreen(GameParameters parameters)
        {
            this.IsPopup = true;

            this.parameters = parameters;
            leftPlayAlive = false;
            if (parameters.persistent.players == 1)
            {
                if (parameters.playerParameters[0].leftGameAlive)
                {
                    leftPlayAlive = true;
                }
            }
            if (parameters.persistent.players == 2)
            {
                if (parameters.playerParameters[0].leftGameAlive ||
                    parameters.playerParameters[1].leftGameAlive)
                {
                    leftPlayAlive = true;
                }
            }

            // This needs a gamer signed in on player one's controller, because the Gamertag is
            // read straight off that SignedInGamers entry. The level timer is truncated to whole
            // seconds.
            scoreRecord = new ScoreRecord(
                Gamer.SignedInGamers[parameters.playerParameters[0].controller].Gamertag,
                parameters.getScore(),
                (int)parameters.levelTimer,
                parameters.currentStage.id);
            encodedScore = ScoreEncoder.EncodeScoreRecord(scoreRecord);


        }

        public override void LoadContent()
        {
            if (leftPlayAlive)
            {
                txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/gameover/mission_complete");
            }
            else
            {
                txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/gameover/game_over");
            }

            sprTipContinue = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("gfx/tips/a-continue"), 1);
            
            // Record the level result.
            saveLevelResult();
            // saveLevelResult runs before SaveGame, so the new result is part of what gets saved.
            parameters.SaveGame();

            base.LoadContent();
        }

        /// <summary>
        /// Campaign results are kept only for a survived run, while survival results are kept on
        /// every run. An existing record is replaced only by a strictly higher score, so a tie
        /// keeps the old one.
        /// </summary>
        public void saveLevelResult()
        {
            // Setup the level result
            LevelResult levelResult = new LevelResult(parameters.gameType, parameters.getScore(), parameters.kills, parameters.levelTimer, "");

            if (parameters.gameType == GameType.Campaign)
            {
                // If they got enough points to finish the level
                if (leftPlayAlive)
                {
                    // If they haven't finished this level before, set the score, cause they just did
                    if (parameters.persistent.campaignLevelResults.ContainsKey(parameters.currentStage.id) == false)
                    {
                        // A first record for the stage does not set newHighScore; only replacing
                        // an earlier, lower record does.
                        parameters.persistent.campaignLevelResults[parameters.currentStage.id] = levelResult;
                    }
                    else
                    {
                        // They already completed it, so make sure it's a high score.

                        if (parameters.persistent.campaignLevelResults[parameters.currentStage.id].score < levelResult.score)
                        {
                            parameters.persistent.campaignLevelResults[parameters.currentStage.id] = levelResult;
                            newHighScore = true;
                        }
                    }
                }
            }
            else
            {
                if (parameters.persistent.survivalLevelResults.ContainsKey(parameters.currentStage.id) == false)
                {
                    parameters.persistent.survivalLevelResults[parameters.currentStage.id] = levelResult;
                }
                else
                {
                    // They already completed it, so make sure it's a high score.

                    if (parameters.persistent.survivalLevelResults[parameters.currentStage.id].score < levelResult.score)
                    {
                        parameters.persistent.survivalLevelResults[parameters.currentStage.id] = levelResult;
                        newHighScore = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(txBackground, Vector2.Zero, Color.White);

            // Only whole seconds are kept: a levelTimer of 3725.6 becomes 3725 seconds. That shows
            // as 62:05, because the minutes come from TotalMinutes and do not wrap at an hour.
            TimeSpan levelScoreTimeSpan = new TimeSpan(0, 0, 0, (int)parameters.levelTimer, 0);

            // The format "#,0" adds group separators, so 1234567 prints as 1,234,567.
            String[] lines = new String[]
            {
                "Score: " + parameters.getScore().ToString("#,0"),
                "Total Kills: " + parameters.kills,
                "Time Survived: " + Math.Floor(levelScoreTimeSpan.TotalMinutes).ToString("00") + ":" + levelScoreTimeSpan.Seconds.ToString("00")
            };
            for (int i = 0; i < lines.Length; i++)
            {
                // The lines are stacked 50 pixels apart starting from y 280: at 280, 330 and 380.
                spriteBatch.DrawString(ScreenManager.Font, lines[i], new Vector2(475, 280 + 50 * i), Color.White);
            }
            
            sprTipContinue.draw(spriteBatch, new Vector2(640, 620));

            spriteBatch.End();

            base.Draw(gameTime);
        }

        public override void HandleInput(InputState input)
        {
            if (input.MenuSelect)
            {
                // Every screen is removed before the next one is added, so nothing of the finished
                // game stays on the stack.
                this.ScreenManager.RemoveAllScreens();
                if (parameters.gameType == GameType.Campaign)
                {
                    // Winning the final campaign stage adds the main menu first and the campaign
                    // end screen after it. Any other campaign outcome, including a failed run,
                    // goes back to the campaign screen.
                    if (parameters.currentStage.isFinal && leftPlayAlive)
                    {
                        this.ScreenManager.AddScreen(new  MainMenuScreen(parameters));
                        this.ScreenManager.AddScreen(new CampaignEndScreen(parameters));
                    }
                    else
                    {
                        this.ScreenManager.AddScreen(new CampaignScreen(parameters));
                    }
                }
                else
                {   
                    this.ScreenManager.AddScreen(new MainMenuScreen(parameters));
                }
            }

            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
