/*
 * Walks the game's screens as a player would, through the game's own loop. Each test puts a screen
 * up through the fixture, feeds it gamepad or keyboard input with HandleInput, and uses f.top to
 * reach the screen type that should come next. It then checks what was stored: save files,
 * options, level results, score codes and player slots. Text the game reads from the console, such
 * as a save name or a message-box answer, is queued with Console.SetIn before the press that asks
 * for it. Stages are entered through playUntil, which hands back the running World taken from
 * IkaroidsGameScreen by reflection.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Ikaroids
{
    /// <summary>
    /// The jobs a player does, screen by screen, through the game's own loop.
    /// </summary>
    [Collection("game")]
    public class FlowTests
    {
        /// <summary>
        /// Shared fixture handed in by xUnit through the "game" collection, used for every screen,
        /// frame and rules object in these tests.
        /// </summary>
        readonly GameFixture f;

        public FlowTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void startGoesFromTheTitleThroughTheStorageSelectorToTheMainMenu()
        {
            f.run(() =>
            {
                // Start on the title screen must lead to the main menu.
                f.show(new TitleScreen());
                f.top<TitleScreen>().HandleInput(GameFixture.press(Buttons.Start));
                f.top<MainMenuScreen>();
            });
        }

        [Fact]
        public void aNewCampaignSavePlaysAStageToItsEndSavesTheResultAndUnlocksTheNext()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Campaign, 1);
                f.show(new SaveSlotScreen(rules));
                // The save name is queued before A is pressed on the slot, so the name entry that
                // A opens can read it.
                Console.SetIn(new StringReader("Test save\n"));
                f.top<SaveSlotScreen>().HandleInput(GameFixture.press(Buttons.A));
                SelectDifficultyScreen difficulty = f.top<SelectDifficultyScreen>();
                // The private saveSlotBg sprite on the difficulty screen must be drawn in plain
                // white.
                Assert.Equal(Color.White, ((Sprite)typeof(SelectDifficultyScreen).GetField("saveSlotBg", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(difficulty)).getColor());
                difficulty.HandleInput(GameFixture.press(Buttons.A));
                f.top<ShipSelectScreen>().HandleInput(GameFixture.press(Buttons.A));
                f.top<CampaignScreen>().HandleInput(GameFixture.press(Buttons.A));
                // The campaign screen must have picked a stage other than s0101.
                string stage = rules.currentStage.id;
                Assert.NotEqual("s0101", stage);

                playUntil();
                // Setting canJumpOut ends the stage, and the result must be recorded under that
                // stage's id once the game-over screen is up.
                rules.canJumpOut = true;
                f.top<GameOverScreen>();
                Assert.True(rules.persistent.campaignLevelResults.ContainsKey(stage));

                // A fresh rules object loads slot (1, 0) back from storage, to show that the name
                // and the result reached disk and not only memory.
                GameParameters after = f.newRules(GameType.Campaign, 1);
                Assert.True(after.LoadGame(1, 0));
                Assert.Equal("Test save", after.persistent.saveName);
                Assert.True(after.persistent.campaignLevelResults.ContainsKey(stage));

                f.top<GameOverScreen>().HandleInput(GameFixture.press(Buttons.A));
                // A on game over returns to the campaign map, and A there must start a different
                // stage from the one just finished.
                f.top<CampaignScreen>().HandleInput(GameFixture.press(Buttons.A));
                Assert.NotEqual(stage, rules.currentStage.id);
                // The save is deleted so later tests start from empty slots.
                after.deleteSaveFile(1, 0);
            });
        }

        [Fact]
        public void saveSlotsThatLoseTheStorageDeviceAskForItOnce()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Campaign, 1);
                f.show(new SaveSlotScreen(rules));
                f.top<SaveSlotScreen>();
                // With the storage device cleared, the save slot screen must give way to the main
                // menu. After 30 more frames exactly one screen must remain, so the loss is asked
                // about once and does not pile up prompts.
                rules.playerParameters[0].storageDevice = null;
                f.top<MainMenuScreen>();
                f.frames(30);
                Assert.Single(f.game.screenManager.GetScreens());
            });
        }

        [Fact]
        public void survivalPlaysUntilTheLastLifeIsLostThenShowsTheStagesScoreCode()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Survival, 1);
                // The campaign select screen goes straight on to the survival stage select for
                // Survival rules.
                f.show(new CampaignSelectScreen(rules));
                f.top<SurvivalStageSelectScreen>().HandleInput(GameFixture.press(Buttons.A));
                f.top<ShipSelectScreen>().HandleInput(GameFixture.press(Buttons.A));
                World world = playUntil();
                // Dark matter mode runs for 3 frames before the ending, so the game over happens
                // during it.
                world.getEntityManager().getPlayerShip(0).startDarkMatterMode(5);
                f.frames(3);
                // 500 points, no lives left, and 1000 damage with invulnerability off end the run.
                rules.advanceScore(500);
                rules.lives = 0;
                world.getEntityManager().getPlayerShip(0).setInvulnerable(false);
                world.getEntityManager().getPlayerShip(0).doDamage(1000, null, DamageType.Basic);
                f.top<GameOverScreen>().HandleInput(GameFixture.press(Buttons.A));
                f.top<MainMenuScreen>();

                // A new stage select screen reads stored results into its private scoreCodes. Slot
                // 0 must hold v01's encoded record for "Player 1" with 500 points and the stored
                // level time, and slot 1 must say no score is set.
                SurvivalStageSelectScreen select = new SurvivalStageSelectScreen(rules);
                string[] codes = (string[])typeof(SurvivalStageSelectScreen).GetField("scoreCodes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(select);
                Assert.Equal(ScoreEncoder.EncodeScoreRecord(new ScoreRecord("Player 1", 500, (int)rules.persistent.survivalLevelResults["v01"].levelTime, "v01")), codes[0]);
                Assert.Equal("No High Score Set", codes[1]);
            });
        }

        [Fact]
        public void coopSurvivalJoinsPlayerTwoAndPlaysUntilBothAreOutThenKeepsTheBestScore()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Survival, 2);
                f.show(new PlayerTwoStartScreen(rules));
                // Start on pad two joins the second player.
                f.top<PlayerTwoStartScreen>().HandleInput(padTwo(Buttons.Start));
                Assert.True(rules.playerParameters[1].enteredGame);

                f.top<SurvivalStageSelectScreen>().HandleInput(GameFixture.press(Buttons.A));
                InputState bothA = GameFixture.press(Buttons.A);
                // Pad one's pressed state is copied into pad two, so one input confirms both
                // players' ship choices.
                bothA.CurrentGamePadStates[1] = bothA.CurrentGamePadStates[0];
                f.top<ShipSelectScreen>().HandleInput(bothA);
                World world = playUntil();
                // Co-op must give two cameras and a second player ship.
                Assert.Equal(2, world.getCameraCount());
                Assert.NotNull(world.getEntityManager().getPlayerShip(1));

                rules.advanceScore(1234);
                // Marking both players out ends the game, and the shared score of 1234 must be
                // stored as the stage's result.
                rules.playerParameters[0].gameOver = rules.playerParameters[1].gameOver = true;
                f.top<GameOverScreen>();
                Assert.Equal(1234, rules.persistent.survivalLevelResults[rules.currentStage.id].score);
            });
        }

        [Fact]
        public void coopCampaignJoinsPlayerTwoAndGoesOnToItsOwnSaveSlots()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Campaign, 2);
                f.show(new MainMenuScreen(rules));
                MainMenuScreen menu = f.top<MainMenuScreen>();
                // One step down then A on the main menu leads to the player-two join screen for
                // two-player Campaign rules.
                menu.HandleInput(GameFixture.press(Buttons.DPadDown));
                menu.HandleInput(GameFixture.press(Buttons.A));
                f.top<PlayerTwoStartScreen>().HandleInput(padTwo(Buttons.Start));
                f.top<SaveSlotScreen>();
                Assert.Equal(2, rules.persistent.players);
                // After pad two joins, the save slot screen must follow, with two players recorded
                // and pad Two as player two's controller.
                Assert.Equal(PlayerIndex.Two, rules.playerParameters[1].controller);
            });
        }

        [Fact]
        public void trialLocksTheSecondPlanetAndTheSecondSurvivalStage()
        {
            f.run(() =>
            {
                // Trial mode is a precondition here, and Guide.SimulateTrialMode is flipped off
                // only briefly below.
                Assert.True(Guide.IsTrialMode);
                GameParameters rules = f.newRules(GameType.Survival, 1);
                rules.setCampaign(CampaignManager.getCampaignList()[0]);
                f.show(new SurvivalStageSelectScreen(rules));
                SurvivalStageSelectScreen select = f.top<SurvivalStageSelectScreen>();
                // Moves to the second survival stage. A then raises the Guide box, and the queued
                // empty line answers it; the same select screen must stay on top.
                select.HandleInput(GameFixture.press(Buttons.DPadRight));
                Console.SetIn(new StringReader("\n"));
                select.HandleInput(GameFixture.press(Buttons.A));
                Assert.True(Guide.IsVisible);
                f.answered();
                Assert.Same(select, f.top<SurvivalStageSelectScreen>());

                GameParameters campaign = f.newRules(GameType.Campaign, 1);
                campaign.setCampaign(rules.getCurrentCampaign());
                campaign.playerParameters[0].ship = new ShipManager(f.game).ships[0];
                // Every stage of planet one is marked done, so the map opens on planet two's first
                // stage.
                foreach (StageInfo stage in campaign.getCurrentCampaign().chapters[0].planets[0].stages)
                    campaign.persistent.campaignLevelResults[stage.id] = new LevelResult();
                f.show(new CampaignScreen(campaign));
                CampaignScreen map = f.top<CampaignScreen>(); // on the first stage not done: planet two's
                // In trial, A on that stage must leave the map on top, even after 5 frames.
                map.HandleInput(GameFixture.press(Buttons.A));
                f.frames(5);
                Assert.Same(map, f.top<CampaignScreen>());
                // With trial off for one press, the same stage starts as s0201; trial is turned
                // back on straight after the press.
                Guide.SimulateTrialMode = false;
                map.HandleInput(GameFixture.press(Buttons.A));
                Guide.SimulateTrialMode = true;
                Assert.Equal("s0201", campaign.currentStage.id);
                playUntil();
            });
        }

        [Fact]
        public void quittingFromPauseNeedsTheYesOfTheConfirmBox()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Survival, 1);
                rules.setCampaign(CampaignManager.getCampaignList()[0]);
                rules.currentStage = rules.getCurrentCampaign().survivalStages[0];
                rules.playerParameters[0].ship = new ShipManager(f.game).ships[0];
                f.show(new LoadingScreen(rules));
                playUntil();
                // Start during play must bring up the pause screen.
                f.top<IkaroidsGameScreen>().HandleInput(GameFixture.press(Buttons.Start));

                ScreenPaused pause = f.top<ScreenPaused>();
                InputState right = new InputState();
                // A keyboard Right press moves the pause menu's selection, here in place of a pad
                // press.
                right.CurrentKeyboardStates[0] = new KeyboardState(Keys.Right);
                pause.HandleInput(right);
                // An empty answer to the confirm box must leave the pause screen on top.
                Console.SetIn(new StringReader("\n"));
                pause.HandleInput(GameFixture.press(Buttons.A));
                f.answered();
                Assert.Same(pause, f.top<ScreenPaused>());

                // With "1" queued instead, the same press must leave for the main menu.
                Console.SetIn(new StringReader("1\n"));
                pause.HandleInput(GameFixture.press(Buttons.A));
                f.top<MainMenuScreen>();
            });
        }

        [Fact]
        public void optionsChangedOnTheOptionsScreenAreSavedAndReadBack()
        {
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Campaign, 1);
                f.show(new MainMenuScreen(rules));
                // B on the main menu opens the options, one DPadLeft changes the effects volume,
                // and B leaves again.
                f.top<MainMenuScreen>().HandleInput(GameFixture.press(Buttons.B));
                OptionsScreen options = f.top<OptionsScreen>();
                options.HandleInput(GameFixture.press(Buttons.DPadLeft));
                options.HandleInput(GameFixture.press(Buttons.B));
                f.top<MainMenuScreen>();

                // Fresh rules start at a volume of 1.0 and only read 0.9 after
                // loadGameOptionsIfPresent, so the change must have been written to disk.
                GameParameters after = f.newRules(GameType.Campaign, 1);
                Assert.Equal(1.0f, after.gameOptions.effectsVolume);
                after.loadGameOptionsIfPresent();
                Assert.Equal(0.9f, after.gameOptions.effectsVolume, 3);
                // The options file under the fixture's storage folder is deleted so later tests
                // start from the defaults.
                System.IO.File.Delete(System.IO.Path.Combine(f.storage, "Ikaroids", "options.xml"));
            });
        }

        [Fact]
        public void theOptionsMenuLimitedToPadTwoMovesOnlyWithPadTwoAndWrapsBeforeItSelects()
        {
            f.run(() =>
            {
                f.show(new MainMenuScreen(f.newRules(GameType.Campaign, 1)));
                f.top<MainMenuScreen>().HandleInput(GameFixture.press(Buttons.B));
                OptionsScreen options = f.top<OptionsScreen>();
                UIMenuBasic menu = (UIMenuBasic)typeof(OptionsScreen).GetField("basicMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(options);
                // Once the private basicMenu is limited to pad two, pad one's DPadDown must be
                // ignored while pad two's moves the selection from 0 to 1.
                menu.limitToPlayerIndex(PlayerIndex.Two);
                options.HandleInput(GameFixture.press(Buttons.DPadDown));
                Assert.Equal(0, menu.SelectedIndex);
                options.HandleInput(padTwo(Buttons.DPadDown));
                Assert.Equal(1, menu.SelectedIndex);

                // From index 1, two presses of Up reach 0 and then wrap to the last item. Down and
                // A arrive in one input, and the selection must end at 0, so the move, wrapping
                // back to 0, happens before the select.
                options.HandleInput(padTwo(Buttons.DPadUp));
                options.HandleInput(padTwo(Buttons.DPadUp));
                options.HandleInput(padTwo(Buttons.DPadDown, Buttons.A));
                Assert.Equal(0, menu.SelectedIndex);
            });
        }

        [Fact]
        public void creditsOpenFromTheMainMenuAndCloseBackToIt()
        {
            f.run(() =>
            {
                f.show(new MainMenuScreen(f.newRules(GameType.Campaign, 1)));
                // Y on the main menu opens the credits, and A closes them back to the menu.
                f.top<MainMenuScreen>().HandleInput(GameFixture.press(Buttons.Y));
                f.top<CreditsScreen>().HandleInput(GameFixture.press(Buttons.A));
                f.top<MainMenuScreen>();
            });
        }

        /// <summary>
        /// Input in which pad two has just pressed these buttons.
        /// </summary>
        static InputState padTwo(params Buttons[] buttons)
        {
            // Pad one's state from GameFixture.press is moved into slot 1, so pad one's slot stays
            // in its default state.
            InputState input = new InputState();
            input.CurrentGamePadStates[1] = GameFixture.press(buttons).CurrentGamePadStates[0];
            return input;
        }

        /// <summary>
        /// Waits out the loading screen and starts the stage.
        /// </summary>
        World playUntil()
        {
            // Presses A on the loading screen and steps one frame each round, for up to 600
            // rounds, until the last screen in GetScreens, the top one, is the game screen. The
            // private world field of that screen is then read through reflection.
            LoadingScreen loading = f.top<LoadingScreen>();
            for (int i = 0; i < 600 && !(f.game.screenManager.GetScreens()[^1] is IkaroidsGameScreen); i++)
            {
                loading.HandleInput(GameFixture.press(Buttons.A));
                f.frames(1);
            }
            f.top<IkaroidsGameScreen>();
            return (World)typeof(IkaroidsGameScreen).GetField("world", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f.game.screenManager.GetScreens()[^1]);
        }
    }
}
