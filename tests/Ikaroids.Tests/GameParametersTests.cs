/*
 * Tests GameParameters' score combo, level timers, and its save, load and delete round trip. Each
 * test starts from a fresh GameParameters that has been reset as before a level. Only the save
 * test runs through fixture.run, because the storage selector and file access go through the
 * game's thread and its loop; the other two call plain methods on the test thread.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace Ikaroids
{
    /// <summary>
    /// Joins the shared GameFixture, so these tests use the single game and never run alongside the
    /// other game tests.
    /// </summary>
    [Collection("game")]
    public class GameParametersTests
    {
        readonly GameFixture fixture;

        public GameParametersTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Resetting first puts timers, level timer, jump flag and combo in the state a level
        /// begins with, which the timer test compares against later.
        /// </summary>
        GameParameters newRules()
        {
            GameParameters rules = new GameParameters(fixture.game);
            rules.resetParametersBeforeLevel();
            return rules;
        }

        [Fact]
        public void scoreIsMultipliedByTheComboWhichPickupsRaiseToFifteenAndDeathResets()
        {
            GameParameters rules = newRules();
            // At the starting combo, 100 points count as 100.
            rules.advanceScore(100);
            Assert.Equal(100, rules.getScore());

            // One pickup raises the multiplier to 2: the next 100 adds 200, giving 300.
            rules.advanceScorePickups();
            rules.advanceScore(100);
            Assert.Equal(300, rules.getScore());

            // Twenty more pickups would take the multiplier past 15, but it stops at 15.
            for (int i = 0; i < 20; i++) rules.advanceScorePickups();
            Assert.Equal(15, rules.comboMultiplier);

            // Resetting the pickups brings the multiplier back to 1, so 10 adds exactly 10: 300 +
            // 10 = 310.
            rules.resetScorePickups();
            rules.advanceScore(10);
            Assert.Equal(310, rules.getScore());
        }

        [Fact]
        public void timersRunWithTheLevelAndTheAutoJumpStopsAtZeroOnlyOnceJumpingIsAllowed()
        {
            GameParameters rules = newRules();
            // Kept as the value a reset gives, to show that the countdown does not move until
            // jumping is allowed and comes back after a reset.
            double autoJump = rules.autoJumpTimer;
            rules.alertTimer = 3;
            rules.startTimer("t");
            // The second GameTime argument is the elapsed time. Two seconds advance the level
            // timer and "t" by 2 but leave alertTimer at 3.
            rules.updateTimers(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(2)));

            Assert.Equal(2, rules.levelTimer, 3);
            Assert.Equal(2, rules.timers["t"], 3);
            Assert.Equal(3, rules.alertTimer);
            Assert.Equal(autoJump, rules.autoJumpTimer);

            rules.resetTimer("t");
            rules.canJumpOut = true;
            // The step is 5 seconds longer than the whole auto-jump countdown, so the countdown
            // has to stop at 0 rather than go negative. Because "t" was reset, it counts the full
            // step.
            rules.updateTimers(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(autoJump + 5)));
            Assert.Equal(0, rules.autoJumpTimer);
            Assert.Equal(autoJump + 5, rules.timers["t"], 3);

            rules.removeTimer("t");
            rules.resetParametersBeforeLevel();
            Assert.Empty(rules.timers);
            Assert.Equal(0, rules.levelTimer);
            Assert.False(rules.canJumpOut);
            Assert.Equal(autoJump, rules.autoJumpTimer);
        }

        [Fact]
        public void aSavedCampaignIsListedLoadedWithItsShipsAndDeleted()
        {
            // Runs on the game's thread, since selecting a device and saving need the game loop
            // that fixture.frames drives.
            fixture.run(() =>
            {
                GameParameters rules = newRules();
                rules.playerParameters[0].storageDevice = fixture.selectStorageDevice();
                rules.playerParameters[0].isSaving = true;
                rules.setCampaign(CampaignManager.getCampaignList()[0]);
                rules.persistent.players = 1;
                // The slot and the player count together pick the save. Loading with (1, 2) finds
                // it, while (2, 2) finds nothing.
                rules.saveSlot = 2;
                rules.persistent.saveName = "Slot three";
                rules.persistent.campaignLevelResults.Add("s0101", new LevelResult(GameType.Campaign, 500, 3, 20, ""));
                // Ship 4, the level result and the campaign are saved so the load can show that
                // each one comes back.
                rules.playerParameters[0].ship = new ShipManager(fixture.game).getShipWithId(4);
                rules.SaveGame();

                GameParameters after = newRules();
                after.playerParameters[0].storageDevice = rules.playerParameters[0].storageDevice;
                Assert.True(after.loadPersistentParameters(1, 2));
                Assert.Equal("Slot three", after.persistent.saveName);
                Assert.False(after.loadPersistentParameters(2, 2));

                Assert.True(after.LoadGame(1, 2));
                Assert.Equal(500, after.persistent.campaignLevelResults["s0101"].score);
                Assert.Equal("main", after.getCurrentCampaign().identifier);
                Assert.Equal(4, after.playerParameters[0].ship.id);

                after.deleteSaveFile(1, 2);
                Assert.False(after.loadPersistentParameters(1, 2));

                // a corrupt options file reads as none
                string options = System.IO.Path.Combine(fixture.storage, "Ikaroids", "options.xml");
                // Writes truncated XML into the options file under the run's own storage folder.
                // Loading it must not throw, and effectsVolume must keep its 1.0 default. The file
                // is then deleted so that no later test reads it.
                System.IO.File.WriteAllText(options, "<GameOptions><effectsVolume>");
                after.loadGameOptionsIfPresent();
                Assert.Equal(1.0f, after.gameOptions.effectsVolume);
                System.IO.File.Delete(options);
            });
        }
    }
}
