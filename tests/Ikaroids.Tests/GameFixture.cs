using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ikaroids
{
    /// <summary>
    /// One IkaroidsGame for the whole run, on a thread of its own: its window and graphics device
    /// belong to that thread, so every test hands its work to it. Saves go to a folder of the run's own.
    /// </summary>
    public class GameFixture : IDisposable
    {
        internal IkaroidsGame game;
        /// <summary>
        /// A fresh folder for each run, so saves from an earlier or parallel run are never read
        /// back; Dispose deletes it.
        /// </summary>
        internal readonly string storage = Path.Combine(Path.GetTempPath(), "ikaroids-tests-" + Guid.NewGuid());
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;

        public GameFixture()
        {
            // Set before the game is created on the worker thread below, so it is already in place
            // when the game first runs.
            Environment.SetEnvironmentVariable("IKAROIDS_STORAGE", storage);
            // This loop runs each handed-over action in order and ends only once Dispose calls
            // CompleteAdding.
            thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
            thread.Start();
            // The game is created and first run on the worker thread, so its window and device
            // belong to that thread.
            run(() => { game = new IkaroidsGame(); game.RunOneFrame(); });
        }

        /// <summary>
        /// Runs a piece of a test on the game's thread and hands back what it threw.
        /// </summary>
        internal void run(Action action)
        {
            Exception thrown = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // The catch keeps a failing action from ending the worker loop, and Set comes
                // after it so the waiting test is always released.
                work.Add(() => { try { action(); } catch (Exception e) { thrown = e; } done.Set(); });
                done.Wait();
            }
            // Rethrown on the test's thread, with the original kept as the inner exception.
            if (thrown != null) throw new Exception(thrown.Message, thrown);
        }

        // What MonoGame's own loop runs after each frame: the work other threads hand to this one,
        // such as the loading screen's thread loading content.
        static readonly MethodInfo runQueuedWork = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
            .GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Lets the game run its loop, screens and all, for a number of frames.
        /// </summary>
        internal void frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.RunOneFrame();
                // Content loaded by other threads is only completed by this queued work, so a
                // frame alone is not enough.
                runQueuedWork.Invoke(null, null);
            }
        }

        /// <summary>
        /// Runs the game until a screen of this kind is on top and active, and hands it back.
        /// </summary>
        internal T top<T>() where T : GameScreen
        {
            // 900 frames at most before the test fails and lists the screens it saw.
            for (int i = 0; i < 900; i++)
            {
                GameScreen[] screens = game.screenManager.GetScreens();
                // Only the topmost screen counts. An empty list gives null and another frame.
                T screen = screens.Length > 0 ? screens[screens.Length - 1] as T : null;
                if (screen != null && screen.ScreenState == ScreenState.Active) return screen;
                frames(1);
            }
            throw new Exception("No " + typeof(T).Name + " came on top of " + string.Join(", ", (object[])game.screenManager.GetScreens()) + (Guide.IsVisible ? ", under the Guide" : ""));
        }

        /// <summary>
        /// Runs the game until the Guide's dialog has taken its answer and closed.
        /// </summary>
        internal void answered()
        {
            // 600 frames at most; the assert fails if the Guide is still up.
            for (int i = 0; i < 600 && Guide.IsVisible; i++) frames(1);
            Assert.False(Guide.IsVisible);
        }

        /// <summary>
        /// Rules as the title screen makes them, with player one's storage device chosen.
        /// </summary>
        internal GameParameters newRules(GameType type, int players)
        {
            GameParameters rules = new GameParameters(game);
            // Selecting a device runs a frame, so this has to be called on the game's thread.
            rules.playerParameters[0].storageDevice = selectStorageDevice();
            rules.playerParameters[0].isSaving = true;
            rules.gameType = type;
            rules.persistent.players = players;
            return rules;
        }

        /// <summary>
        /// Starts the game again from this screen alone.
        /// </summary>
        internal void show(GameScreen screen)
        {
            game.screenManager.RemoveAllScreens();
            game.screenManager.AddScreen(screen);
        }

        /// <summary>
        /// The device the Guide's storage selector hands back, as the game's loop completes it.
        /// </summary>
        internal StorageDevice selectStorageDevice()
        {
            IAsyncResult result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
            // One frame lets the loop complete the selector before its result is taken.
            frames(1);
            return Guide.EndShowStorageDeviceSelector(result);
        }

        /// <summary>
        /// Input in which pad one has just pressed these buttons.
        /// </summary>
        internal static InputState press(params Buttons[] buttons)
        {
            InputState input = new InputState();
            // With no buttons given, nothing is pressed.
            Buttons pressed = 0;
            foreach (Buttons b in buttons) pressed |= b;
            // Only pad one's state is set; the others keep their defaults.
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(pressed), new GamePadDPad());
            return input;
        }

        public void Dispose()
        {
            run(() => game.Dispose());
            // Comes after the game is disposed, so the last action handed over still runs.
            work.CompleteAdding();
            if (Directory.Exists(storage)) Directory.Delete(storage, true);
        }
    }

    /// <summary>
    /// Test classes join this fixture by this name.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
