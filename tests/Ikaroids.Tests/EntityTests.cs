/*
 * Drives the game's entity code directly, with no screens in between. Each test builds a
 * one-player Survival World with a chosen ship through newWorld, places ships, enemies, pickups or
 * bullets through the EntityManager and its factory, then steps the world with update at 60 frames
 * a second. It checks kills, score, velocities, IDs, health and which entities exist. Input
 * reaches the world through HandlePlayerInput before each World.Update, so a held stick or button
 * acts on every stepped frame. Every test body runs inside f.run, and each test that builds a
 * world ends by calling UnloadContent on it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Ikaroids
{
    /// <summary>
    /// Ships, weapons and enemies in a world of their own, run frame by frame.
    /// </summary>
    [Collection("game")]
    public class EntityTests
    {
        /// <summary>
        /// Shared fixture handed in by xUnit through the "game" collection, so every test class in
        /// that collection uses the same one.
        /// </summary>
        readonly GameFixture f;

        public EntityTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Builds a one-player Survival world. The rules are reset for the level, then player one's
        /// ship is replaced by the one with shipId before the World constructor sees the rules. The
        /// tests use ids 1 to 4, and their asserts show that ship 4 starts on WeaponLaserThrower
        /// and ship 3 on WeaponFanningShot.
        /// </summary>
        World newWorld(int shipId)
        {
            GameParameters rules = f.newRules(GameType.Survival, 1);
            rules.resetParametersBeforeLevel();
            rules.playerParameters[0].ship = new ShipManager(f.game).getShipWithId(shipId);
            return new World(f.game, rules);
        }

        /// <summary>
        /// Frame counter that grows across every update call in a test, so total game time only
        /// moves forward. xUnit makes a new instance for each test, so it starts at zero every
        /// time.
        /// </summary>
        int ticks;

        /// <summary>
        /// Steps the world frames times. Each frame pumps FrameworkDispatcher, hands input to
        /// player 0 when input is given, and then calls World.Update with a total time of ticks/60
        /// s and an elapsed time of 1/60 s. For example, a test's tenth frame runs at a total of
        /// 10/60 ≈ 0.167 s.
        /// </summary>
        void update(World world, int frames, InputState input = null)
        {
            for (int i = 0; i < frames; i++)
            {
                FrameworkDispatcher.Update();
                // Input goes in before Update on every frame, so the same InputState acts as if
                // held for the whole run. With null, HandlePlayerInput is not called at all.
                if (input != null) world.HandlePlayerInput(0, 0, input);
                world.Update(new GameTime(TimeSpan.FromSeconds(++ticks / 60.0), TimeSpan.FromSeconds(1 / 60.0)));
            }
        }

        /// <summary>
        /// Input in which pad one's right stick aims, and so fires, to the right.
        /// </summary>
        static InputState aimingRight()
        {
            InputState input = new InputState();
            // Only the right stick is moved, to (1, 0) in pad slot 0; the left stick, triggers,
            // buttons and d-pad stay neutral.
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(Vector2.Zero, Vector2.UnitX), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
            return input;
        }

        /// <summary>
        /// Ship 4 shoots an enemy dead with its first primary, cycles its primaries both ways with
        /// the shoulder buttons, and gets a shorter reload in dark matter mode.
        /// </summary>
        [Fact]
        public void theSantusRhoFiresLaserBoltsThatDestroyAnEnemyCyclesItsWeaponsAndReloadsFasterInDarkMatter()
        {
            f.run(() =>
            {
                World world = newWorld(4);
                EntityManager manager = world.getEntityManager();
                BasePlayerShip ship = manager.getPlayerShip(0);
                Assert.IsType<WeaponLaserThrower>(ship.getCurrentPrimaryWeapon());

                ship.setPosition(new Vector2(300, 450));
                // The enemy gets 60 health through a ParameterSet, so the bolts must deal at least
                // that much within the 60 frames stepped below.
                Entity enemy = manager.getFactory().createEntityWithClassName("EnemySimple", new ParameterSet("health", 60));
                // in the line of the laser, which stands 30 to the side of the ship's centre
                manager.spawnEntity(enemy, new Vector2(600, 420));

                InputState aimRight = aimingRight();
                // Ten frames of aiming right are enough for at least one PlayerBullet to be listed
                // in entityByType.
                update(world, 10, aimRight);
                Assert.NotEmpty(manager.entityByType[(int)EntityType.PlayerBullet]);
                update(world, 50, aimRight);
                // After 60 frames in all, the lone enemy must be dead, and it must be counted
                // exactly once in kills.
                Assert.Equal(1, world.getEntityManager().parameters.kills);
                Assert.True(world.getEntityManager().parameters.getScore() > 0);

                // RightShoulder steps to the next primary and LeftShoulder steps back, so one
                // press of each returns to the laser.
                world.HandlePlayerInput(0, 0, GameFixture.press(Buttons.RightShoulder));
                Assert.IsType<WeaponBarrage>(ship.getCurrentPrimaryWeapon());
                world.HandlePlayerInput(0, 0, GameFixture.press(Buttons.LeftShoulder));
                Assert.IsType<WeaponLaserThrower>(ship.getCurrentPrimaryWeapon());

                // The reload time is read before dark matter starts so the two values compare the
                // same weapon.
                float reloadTime = ship.getCurrentPrimaryWeapon().getReloadTime();
                ship.startDarkMatterMode(5);
                Assert.True(ship.getCurrentPrimaryWeapon().getReloadTime() < reloadTime);
                world.UnloadContent();
            });
        }

        /// <summary>
        /// For each ship id from 1 to 4, every primary must add entities within 20 frames of
        /// firing, and every special must spend energy when fired.
        /// </summary>
        [Fact]
        public void everyShipFiresEachOfItsWeaponsAndSpendsEnergyOnEachSpecial()
        {
            f.run(() =>
            {
                for (int id = 1; id <= 4; id++)
                {
                    World world = newWorld(id);
                    EntityManager manager = world.getEntityManager();
                    BasePlayerShip ship = manager.getPlayerShip(0);
                    InputState fire = aimingRight();

                    for (int w = 0; w < ship.getPrimaryWeaponCount(); w++)
                    {
                        // Both lists are counted because a freshly fired shot may still wait in
                        // spawnList before it joins entityList.
                        int before = manager.spawnList.Count + manager.entityList.Count;
                        update(world, 20, fire);
                        Assert.True(manager.spawnList.Count + manager.entityList.Count > before, ship.getCurrentPrimaryWeapon().GetType().Name);
                        // One RightShoulder press after each weapon, repeated
                        // getPrimaryWeaponCount times, visits every primary once.
                        world.HandlePlayerInput(0, 0, GameFixture.press(Buttons.RightShoulder));
                    }
                    for (int w = 0; w < ship.getSecondaryWeaponCount(); w++)
                    {
                        // Energy is topped up and 60 frames pass before firing, so a special can't
                        // fail for lack of energy.
                        ship.modEnergy(1000);
                        update(world, 60);
                        float energy = ship.getEnergy();
                        // A RightStick press fires the current special, and the energy must drop
                        // below the value read just before the press.
                        world.HandlePlayerInput(0, 0, GameFixture.press(Buttons.RightStick));
                        Assert.True(ship.getEnergy() < energy, ship.getCurrentSecondaryWeapon().GetType().Name);
                        update(world, 30);
                        InputState nextSpecial = new InputState();
                        // GamePadTriggers takes left then right, so this is a fully pulled right
                        // trigger, which the loop uses to move on to the next special.
                        nextSpecial.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(0, 1), new GamePadButtons(), new GamePadDPad());
                        world.HandlePlayerInput(0, 0, nextSpecial);
                    }
                    world.UnloadContent();
                }
            });
        }

        [Fact]
        public void thePioneersFanningShotFansEvenlyAboutItsAim()
        {
            f.run(() =>
            {
                World world = newWorld(3);
                EntityManager manager = world.getEntityManager();
                BasePlayerShip ship = manager.getPlayerShip(0);
                Assert.IsType<WeaponFanningShot>(ship.getCurrentPrimaryWeapon());
                // At weapon level 20 and after 20 frames, the bullets are gathered from both
                // lists. Their count must be a multiple of 5, and their Y velocities must sum to 0
                // at one decimal place, as they would for a fan spread evenly about an aim along
                // +X.
                ship.getCurrentPrimaryWeapon().setWeaponLevel(20);
                update(world, 20, aimingRight());
                Entity[] bullets = manager.spawnList.Concat(manager.entityList).Where(e => e.getEntityType() == EntityType.PlayerBullet).ToArray();
                Assert.NotEmpty(bullets);
                Assert.Equal(0, bullets.Length % 5);
                Assert.Equal(0, bullets.Sum(b => b.getVelocity().Y), 1);
                world.UnloadContent();
            });
        }

        [Fact]
        public void anEntityPastItsTopSpeedIsSlowedToItWhateverItsSpeed()
        {
            f.run(() =>
            {
                // fixVelocity first clamps a speed of 30000 along X to find the top speed. It then
                // clamps 60000 along Y, and the two lengths must match to one decimal place, so
                // the clamp depends on magnitude alone, not on direction or on how far over the
                // limit the speed is.
                World world = newWorld(1);
                Entity enemy = world.getEntityManager().getFactory().createEntityWithClassName("EnemySimple", null);
                enemy.setVelocity(new Vector2(30000, 0));
                enemy.fixVelocity();
                float topSpeed = enemy.getVelocity().Length();
                enemy.setVelocity(new Vector2(0, 60000));
                enemy.fixVelocity();
                Assert.Equal(topSpeed, enemy.getVelocity().Length(), 1);
                world.UnloadContent();
            });
        }

        [Fact]
        public void asteroidsCollideAtTheirDrawnSizeAndBreakIntoTwoOrThreePieces()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                Entity large = manager.getFactory().createEntityWithClassName("EnemyAsteroid", null);
                Sprite sprite = large.getSpriteAt(0);
                // The bounding radius must be (width + height) / 3.5 × scale. For example, a 64×64
                // sprite at scale 1 gives 128 / 3.5 ≈ 36.571.
                Assert.Equal((sprite.getWidth() + sprite.getHeight()) / 3.5f * sprite.getScale(), large.getBoundingRadius(), 3);

                System.Collections.Generic.HashSet<int> pieces = new System.Collections.Generic.HashSet<int>();
                // Thirty asteroids of mass 40 are destroyed, and the number of new asteroid pieces
                // each one adds is recorded. The set of counts must be exactly {2, 3}, so both
                // counts occur and no other.
                for (int i = 0; i < 30; i++)
                {
                    // No update runs between rounds, so spawnList still holds earlier pieces, and
                    // only the difference counts this round's pieces.
                    int before = manager.spawnList.OfType<EnemyAsteroid>().Count();
                    manager.getFactory().createEntityWithClassName("EnemyAsteroid", new ParameterSet("mass", 40f)).destroy(DamageType.Basic);
                    pieces.Add(manager.spawnList.OfType<EnemyAsteroid>().Count() - before);
                }
                Assert.Equal(new[] { 2, 3 }, pieces.OrderBy(n => n));
                world.UnloadContent();
            });
        }

        [Fact]
        public void enemyBulletsLiveLongerOnEasy()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                // Difficulty is set before the bullet is built, since the expected lifetime is
                // read straight after construction.
                manager.parameters.persistent.difficulty = GameDifficulty.Easy;
                SimpleBullet bullet = new SimpleBullet(manager, false, f.game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("gfx/bullets/simple"), Vector2.UnitX, 800, 2, 10);
                // The first behaviour is cast to BehaviourExpires and must report 2.2 remaining to
                // three decimals.
                Assert.Equal(2.2, ((BehaviourExpires)bullet.getBehaviourAt(0)).getRemainingLife(), 3);
                world.UnloadContent();
            });
        }

        [Fact]
        public void anIDGivenUpIsNoLongerTheEntitysSoItsEndLeavesTheNextHolderFindable()
        {
            f.run(() =>
            {
                // The first entity holds "guard", then gives it up with an empty ID. A second
                // entity then takes "guard", and the first is garbaged afterwards. The first's
                // removal must leave entityByID["guard"] pointing at the second, not remove the
                // key.
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                Entity first = manager.getFactory().createEntityWithClassName("EnemySimple", null);
                first.setID("guard");
                manager.spawnEntity(first, new Vector2(1500, 300));
                update(world, 2);
                first.setID("");
                Assert.Equal("", first.getID());

                Entity second = manager.getFactory().createEntityWithClassName("EnemySimple", null);
                second.setID("guard");
                manager.spawnEntity(second, new Vector2(1500, 900));
                update(world, 2);
                first.shouldGarbage();
                update(world, 2);
                Assert.Same(second, manager.entityByID["guard"]);
                world.UnloadContent();
            });
        }

        [Fact]
        public void theFourArmedBossSpinsItsSawAndPullsNoMoreOnceItsMaceIsGone()
        {
            f.run(() =>
            {
                // The ship is invulnerable so that 60 frames beside the boss can't end in its
                // death; the saw must have turned past 3 radians by then.
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                EnemyBossAlien04 boss = (EnemyBossAlien04)manager.getFactory().createEntityWithClassName("EnemyBossAlien04", null);
                manager.spawnEntity(boss, new Vector2(1000, 800));
                BasePlayerShip ship = manager.getPlayerShip(0);
                ship.setInvulnerable(true);
                update(world, 60);
                // the saw is the last joint of the last arm: head, then four arms of five joints
                Assert.True(boss.getSpriteAt(20).getOffsetRotation() > 3);

                // After arm 1 is destroyed, the ship is placed 700 units beyond sprite 9, on the
                // line from the boss's centre through that sprite, and stopped. After one frame
                // its velocity must still be exactly zero, meaning nothing pulls it.
                boss.destroyArm(1);
                Vector2 mace = boss.getPosition() + boss.getSpriteAt(9).getCalculatedOffsetPosition();
                ship.setPosition(mace + Vector2.Normalize(mace - boss.getPosition()) * 700);
                ship.setVelocity(Vector2.Zero);
                update(world, 1);
                Assert.Equal(Vector2.Zero, ship.getVelocity());
                world.UnloadContent();
            });
        }

        [Fact]
        public void pickupsFlownIntoGiveTheirBonuses()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                BasePlayerShip ship = manager.getPlayerShip(0);
                // All three pickups are spawned at the same point, half a sprite width right of
                // the ship's centre. After 5 frames each must be used: one more life, a combo
                // multiplier of 2, some score, a raised shield, and no pickups left.
                ship.setPosition(new Vector2(500, 500));
                int lives = manager.parameters.lives;
                // on the ship's outline: collisions are outlines that cross
                foreach (string pickup in new[] { "PickupLife", "PickupPoints", "PickupShield" })
                    manager.spawnEntity(manager.getFactory().createEntityWithClassName(pickup, null), new Vector2(500 + ship.getSpriteAt(0).getWidth() / 2, 500));
                update(world, 5);

                Assert.Equal(lives + 1, manager.parameters.lives);
                Assert.Equal(2, manager.parameters.comboMultiplier);
                Assert.True(manager.parameters.getScore() > 0);
                Assert.True(ship.isShieldEnabled());
                Assert.Empty(manager.entityByType[(int)EntityType.Pickup]);
                world.UnloadContent();
            });
        }

        [Fact]
        public void aCampaignStageWithBossesRunsItsEventsToItsEndOnceItsEnemiesAreBeaten()
        {
            f.run(() =>
            {
                // Loads stage s0103 of the first campaign with the first ship. It then runs for up
                // to 60 × 120 = 7200 frames, two minutes of game time, and stops early once
                // canJumpOut is set.
                GameParameters rules = f.newRules(GameType.Campaign, 1);
                rules.resetParametersBeforeLevel();
                rules.setCampaign(CampaignManager.getCampaignList()[0]);
                rules.playerParameters[0].ship = new ShipManager(f.game).ships[0];
                World world = WorldManager.loadWorld(f.game, rules, System.IO.Path.Combine(rules.getCurrentCampaign().folderPath, "s0103.xml"));
                EntityManager manager = world.getEntityManager();

                for (int i = 0; i < 60 * 120 && !rules.canJumpOut; i++)
                {
                    // Invulnerability is set again on every frame rather than once, so the stage's
                    // attacks can't end the run.
                    manager.getPlayerShip(0).setInvulnerable(true);
                    // ToArray copies the list first, so damage that removes enemies can't change
                    // the collection while it is being walked.
                    foreach (Entity enemy in manager.entityByType[(int)EntityType.EnemyShip].ToArray())
                        enemy.doDamage(3, null, DamageType.Basic);
                    update(world, 1);
                }
                Assert.True(rules.canJumpOut);
                // More than two kills show that the stage's later enemies, not just the first
                // ones, were spawned and beaten.
                Assert.True(rules.kills > 2);
                world.UnloadContent();
            });
        }

        [Fact]
        public void aMineThatHitsThePlayerExplodesOnceAndIsGone()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                // The mine is spawned on the player's own position. Within 30 frames it must be
                // gone from entityList and counted as exactly one kill.
                Entity mine = manager.getFactory().createEntityWithClassName("EnemyMine", null);
                manager.spawnEntity(mine, manager.getPlayerShip(0).getPosition());
                update(world, 30);
                Assert.DoesNotContain(mine, manager.entityList);
                Assert.Equal(1, manager.parameters.kills);
                world.UnloadContent();
            });
        }

        [Fact]
        public void theRebelAndISBoss01TakeTheirWrittenHealth()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityFactory factory = world.getEntityManager().getFactory();
                // Fresh instances from the factory, with no ParameterSet, must report exactly 4000
                // and 500 health.
                Assert.Equal(4000, factory.createEntityWithClassName("EnemyBossRebel", null).getHealth());
                Assert.Equal(500, factory.createEntityWithClassName("EnemyISBoss01", null).getHealth());
                world.UnloadContent();
            });
        }

        [Fact]
        public void theRebelBossSpeedsUpOnceWhenItsLastTurretFalls()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                // The boss gets 2 frames so its turrets are in entityList and can be found by
                // type. Once all turrets are garbaged, 3 more frames must leave the boss able to
                // collide, with its engine force exactly 1.5 times the recorded value. A second
                // boost would give 2.25 times and fail the check.
                BaseEnemyShip boss = (BaseEnemyShip)manager.getFactory().createEntityWithClassName("EnemyBossRebel", null);
                manager.spawnEntity(boss, new Vector2(1500, 300));
                update(world, 2);
                float engineForce = boss.getEngineForce();
                foreach (Entity turret in manager.entityList.OfType<EnemyBossRebelTurret>().ToArray())
                    turret.shouldGarbage();
                update(world, 3);
                Assert.True(boss.getCanCollide());
                Assert.Equal(engineForce * 1.5f, boss.getEngineForce());
                world.UnloadContent();
            });
        }

        [Fact]
        public void aCounterPickupAtTheStagesEdgeDriftsAwayFromIt()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                EntityManager manager = world.getEntityManager();
                // The pickup starts 10 units inside the left edge at mid-height, moving +X at 100.
                // After 60 frames it must be more than 50 units inside, so it has moved at least
                // 40 units away from the edge.
                TRectangleF bounds = manager.getAbsoluteBoundary();
                Entity pickup = manager.getFactory().createEntityWithClassName("PickupModCounter", null);
                manager.spawnEntity(pickup, new Vector2(bounds.X + 10, bounds.Y + bounds.Height / 2));
                pickup.setVelocity(new Vector2(100, 0));
                update(world, 60);
                Assert.True(pickup.getPosition().X > bounds.X + 50);
                world.UnloadContent();
            });
        }

        [Fact]
        public void aCopiedCameraKeepsItsZoomThroughUpdates()
        {
            f.run(() =>
            {
                // Copy-constructs a camera from a fresh one at the origin. After an Update at a
                // total time of 1 s, the zoom must still be (1, 1).
                Camera2D copy = new Camera2D(new Camera2D(f.game.GraphicsDevice, Vector2.Zero));
                copy.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 60.0)));
                Assert.Equal(Vector2.One, copy.getZoom());
            });
        }

        [Fact]
        public void unloadingAStagesWorldStopsItsPhysicsThreadsAndFreesItsRenderTarget()
        {
            f.run(() =>
            {
                World world = newWorld(1);
                // Private fields are read by name through reflection, so renaming
                // postprocessRenderTarget, evenPhysicsThread or oddPhysicsThread makes GetField
                // return null and the test throw.
                Microsoft.Xna.Framework.Graphics.RenderTarget2D target = (Microsoft.Xna.Framework.Graphics.RenderTarget2D)typeof(World).GetField("postprocessRenderTarget", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(world);
                Thread[] threads = new[] { "evenPhysicsThread", "oddPhysicsThread" }.Select(name =>
                    (Thread)typeof(EntityManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(world.getEntityManager())).ToArray();
                // Both threads must be running before the unload. Afterwards each must end within
                // 2000 ms of Join, and the render target must be disposed.
                Assert.All(threads, t => Assert.True(t.IsAlive));
                world.UnloadContent();
                Assert.All(threads, t => Assert.True(t.Join(2000)));
                Assert.True(target.IsDisposed);
            });
        }
    }
}
