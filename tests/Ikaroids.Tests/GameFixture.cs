using System;
using System.Collections.Concurrent;
using System.IO;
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
        internal readonly string storage = Path.Combine(Path.GetTempPath(), "ikaroids-tests-" + Guid.NewGuid());
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("IKAROIDS_STORAGE", storage);
            thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
            thread.Start();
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
                work.Add(() => { try { action(); } catch (Exception e) { thrown = e; } done.Set(); });
                done.Wait();
            }
            if (thrown != null) throw new Exception(thrown.Message, thrown);
        }

        /// <summary>
        /// Lets the game run its loop, screens and all, for a number of frames.
        /// </summary>
        internal void frames(int count)
        {
            for (int i = 0; i < count; i++) game.RunOneFrame();
        }

        /// <summary>
        /// The device the Guide's storage selector hands back, as the game's loop completes it.
        /// </summary>
        internal StorageDevice selectStorageDevice()
        {
            IAsyncResult result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
            frames(1);
            return Guide.EndShowStorageDeviceSelector(result);
        }

        /// <summary>
        /// Input in which pad one has just pressed these buttons.
        /// </summary>
        internal static InputState press(params Buttons[] buttons)
        {
            InputState input = new InputState();
            Buttons pressed = 0;
            foreach (Buttons b in buttons) pressed |= b;
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(pressed), new GamePadDPad());
            return input;
        }

        public void Dispose()
        {
            run(() => game.Dispose());
            work.CompleteAdding();
            if (Directory.Exists(storage)) Directory.Delete(storage, true);
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
