/*
 * Reads the shipped campaign and every stage it lists through the game's own loaders, and checks
 * each stage's structure and each event's parameters. It also feeds in a hand-written stage with
 * unknown functions and a campaign folder with unreadable XML, to show that both are tolerated.
 * The tests that build worlds run inside f.run, because loading content needs the game's thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Ikaroids
{
    /// <summary>
    /// The campaign and every stage it names, read by the game's own parsers.
    /// </summary>
    [Collection("game")]
    public class StageDataTests
    {
        readonly GameFixture f;

        public StageDataTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void everyStageOfTheCampaignLoadsWholeWithEventsThatPassTheirChecks()
        {
            f.run(() =>
            {
                // Exactly one campaign must be listed; the broken-folder test depends on this
                // count staying at one.
                CampaignInfo campaign = Assert.Single(CampaignManager.getCampaignList());
                Assert.NotEmpty(campaign.description);
                Assert.NotEmpty(campaign.survivaldescription);
                Assert.Equal(9, campaign.survivalStages.Count);
                // Flattens chapters, then planets, then stages in order, so the last item is the
                // final stage of the last planet.
                List<StageInfo> stages = campaign.chapters.SelectMany(c => c.planets).SelectMany(p => p.stages).ToList();
                Assert.True(campaign.chapters.SelectMany(c => c.planets).Count() >= 2);
                Assert.True(stages.Last().isFinal);

                foreach (StageInfo stage in stages.Concat(campaign.survivalStages))
                {
                    // New two-player rules for each stage, so nothing carries over from the
                    // previous world, and so a second player's spawn point is required.
                    GameParameters rules = f.newRules(GameType.Campaign, 2);
                    rules.setCampaign(campaign);
                    rules.playerParameters[0].ship = rules.playerParameters[1].ship = new ShipManager(f.game).ships[0];
                    // Stage files are named relative to the campaign's folder.
                    World world = WorldManager.loadWorld(f.game, rules, Path.Combine(campaign.folderPath, stage.file));

                    Assert.True(world.getStageGeometry().containsReferencePoint("spawnPlayer2"), stage.file);
                    Assert.True(world.getEventManager().GetEventCount() > 0, stage.file);
                    for (int i = 0; i < world.getEventManager().GetEventCount(); i++)
                    {
                        GameEvent e = world.getEventManager().GetEvent(i);
                        // Each condition and action function checks its own parameters. Its
                        // IntegrityMessage, together with the stage file, says what failed.
                        for (int j = 0; j < e.getConditionCount(); j++)
                            Assert.True(e.getCondition(j).function.checkIntegrity(e.getCondition(j).parameters), stage.file + ": " + e.getCondition(j).function.IntegrityMessage);
                        for (int j = 0; j < e.getActionCount(); j++)
                            Assert.True(e.getAction(j).function.checkIntegrity(e.getAction(j).parameters), stage.file + ": " + e.getAction(j).function.IntegrityMessage);
                    }
                    // Unloads each world before the next one loads.
                    world.UnloadContent();
                }
            });
        }

        [Fact]
        public void aStagesOddNodesAreSkippedWhileItsTimersScriptsAndVoicelessMessagesRun()
        {
            // The file is written on the test thread; only the loading needs the game's thread.
            string file = Path.Combine(Path.GetTempPath(), "ikaroids-odd-stage.xml");
            // Holds a prototype without a class, an unknown condition function and an unknown
            // action function. Both events must still load.
            File.WriteAllText(file, "<stage><prototypes><prototype name=\"nameless\" /><prototype class=\"EnemySimple\" name=\"simple\" /></prototypes>"
                + "<events><event><condition function=\"DFNoSuchThing\" /><action function=\"AFSetCounter\"><counter>c</counter><value>1</value></action></event>"
                + "<event><action function=\"AFNoSuchThing\" /></event></events></stage>");
            f.run(() =>
            {
                GameParameters rules = f.newRules(GameType.Campaign, 1);
                rules.resetParametersBeforeLevel();
                rules.playerParameters[0].ship = new ShipManager(f.game).ships[0];
                World world = WorldManager.loadWorld(f.game, rules, file);
                Assert.True(world.getEntityManager().getPrototypeList().containsPrototype("simple"));
                Assert.Equal(2, world.getEventManager().GetEventCount());
                // The unknown condition evaluates to false, and the unknown action below runs
                // without throwing.
                Assert.False(world.getEventManager().GetEvent(0).getCondition(0).evaluate());
                world.getEventManager().GetEvent(1).getAction(0).execute();

                // Compares a timer of 2.3 with MoreThan 2.5: since 2.3 is not more than 2.5, the
                // result is false.
                rules.timers["boss"] = 2.3;
                Assert.False(WorldManager.createDataFunctionWithName(world, rules, "DFTimer").evaluate(new ParameterSet("timer", "boss", "compareValue", "2.5"), ComparisonType.MoreThan));

                // The HUD is attached before AFSpeak runs so the message has a queue to go into.
                // An empty avatar and an unknown voice still queue exactly one message.
                HUD hud = new HUD(world.getEntityManager(), f.game.screenManager);
                world.setHudReference(hud);
                WorldManager.createActionFunctionWithName(world, rules, "AFSpeak").execute(new ParameterSet("message", "Hello", "from", "Base", "avatar", "", "audio", "nosuchvoice"));
                Assert.Equal(1, hud.getMessageQueueSize());
                world.UnloadContent();
            });
            File.Delete(file);
        }

        [Fact]
        public void aCampaignWhoseXmlCannotBeReadIsLeftOutOfTheListAndOneWithoutSurvivalStagesHasNone()
        {
            // The folder sits under the title's campaigns directory, where loadCampaignFromFolder
            // looks it up by name.
            string folder = Path.Combine(StorageContainer.TitleLocation, "campaigns", "broken");
            Directory.CreateDirectory(folder);
            // An unclosed element makes the XML unreadable.
            File.WriteAllText(Path.Combine(folder, "campaign.xml"), "<campaign title=\"Broken\"><chapters>");
            try
            {
                Assert.Null(CampaignManager.loadCampaignFromFolder("broken"));
                // The unreadable campaign is left out, so the list still holds only the shipped
                // one.
                Assert.Single(CampaignManager.getCampaignList());
                // A valid campaign with one stage and no survival stages.
                File.WriteAllText(Path.Combine(folder, "campaign.xml"), "<campaign title=\"Short\"><chapters><chapter><planet><stage id=\"a\" file=\"a.xml\" /></planet></chapter></chapters></campaign>");
                CampaignInfo campaign = CampaignManager.loadCampaignFromFolder("broken");
                Assert.True(campaign.hasCampaignStages);
                Assert.False(campaign.hasSurvivalStages);
            }
            finally
            {
                // Removed in all cases, so that other tests still see a single campaign.
                Directory.Delete(folder, true);
            }
        }
    }
}
