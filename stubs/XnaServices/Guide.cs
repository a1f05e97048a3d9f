// Stands in for the Xbox Guide (Microsoft.Xna.Framework.GamerServices: Guide, MessageBoxIcon,
// GamerServicesComponent). Message boxes and keyboard input are asked on the console and answered
// there; Marketplace and messages refuse as for a local profile; the game stays in trial mode.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert,
    }

    /// <summary>
    /// Completes the Guide's dialogs and calls their callbacks on the game's thread.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            Guide.update();
            base.Update(gameTime);
        }
    }

    public static class Guide
    {
        #region Fields

        // The dialog open now, if any: XNA shows one at a time.
        static GuideResult open;

        // Returned by a dialog's answer when the line typed was not an answer.
        static readonly object askAgain = new object();

        #endregion

        #region Trial mode

        /// <summary>
        /// The game is unpaid: trial mode is on unless a test turns it off.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        #endregion

        public static bool IsVisible
        {
            get { return open != null; }
        }

        #region LIVE

        /// <summary>
        /// Every pad already has a local profile: nothing to show.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        /// <summary>
        /// Refuses, as XNA does for a local profile: nothing is bought, trial mode stays on.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new GamerPrivilegeException("The Marketplace needs an Xbox LIVE profile.");
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            throw new GamerPrivilegeException("Messages need an Xbox LIVE profile.");
        }

        #endregion

        #region Dialogs

        /// <summary>
        /// Prints the box on the console and takes the button's number typed there.
        /// Enter alone picks the focus button; closed input cancels (null).
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            string[] names = buttons.ToArray();
            string prompt = "\n[" + (icon == MessageBoxIcon.None ? "" : icon + ": ") + title + "]\n" + text + "\n";
            for (int i = 0; i < names.Length; i++)
            {
                prompt += "  " + (i + 1) + ") " + names[i] + "\n";
            }
            prompt += "Type a number and Enter (Enter alone: " + (focusButton + 1) + ")";

            return show(prompt, line =>
            {
                int number;
                if (line == null) return null;
                if (line.Trim().Length == 0) return focusButton;
                if (int.TryParse(line.Trim(), out number) && number >= 1 && number <= names.Length) return number - 1;
                return askAgain;
            }, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Result;
        }

        /// <summary>
        /// Asks for a line of text on the console. Enter alone keeps the default; closed input cancels (null).
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            string prompt = "\n[" + title + "]\n" + description + "\nType the text and Enter (Enter alone: \"" + defaultText + "\")";
            return show(prompt, line => line == null ? null : line.Length == 0 ? defaultText : line, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Result;
        }

        /// <summary>
        /// There is one device, the disk: it is chosen without asking.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return show(null, line => new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Result;
        }

        #endregion

        #region Running the dialogs

        static GuideResult show(string prompt, Func<string, object> answer, AsyncCallback callback, object state)
        {
            if (open != null)
            {
                throw new InvalidOperationException("The Guide is already visible.");
            }

            open = new GuideResult(prompt, answer, callback, state);
            ask(open);
            return open;
        }

        static void ask(GuideResult dialog)
        {
            if (dialog.prompt == null) return;
            Console.WriteLine(dialog.prompt);
            dialog.line = Task.Run(() => Console.ReadLine());
        }

        /// <summary>
        /// Called on the game's thread: closes the open dialog once its answer is in, then calls back.
        /// </summary>
        internal static void update()
        {
            GuideResult dialog = open;
            if (dialog == null || (dialog.line != null && !dialog.line.IsCompleted)) return;

            object result = dialog.answer(dialog.line == null ? null : dialog.line.Result);
            if (result == askAgain)
            {
                ask(dialog);
                return;
            }

            open = null;
            dialog.complete(result);
        }

        #endregion
    }

    /// <summary>
    /// One Guide dialog, as handed to its caller and callback.
    /// </summary>
    class GuideResult : IAsyncResult
    {
        internal readonly string prompt;
        internal readonly Func<string, object> answer;
        internal Task<string> line;
        readonly AsyncCallback callback;
        readonly ManualResetEvent done = new ManualResetEvent(false);

        internal GuideResult(string prompt, Func<string, object> answer, AsyncCallback callback, object state)
        {
            this.prompt = prompt;
            this.answer = answer;
            this.callback = callback;
            AsyncState = state;
        }

        internal object Result { get; private set; }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get; private set; }

        internal void complete(object result)
        {
            Result = result;
            IsCompleted = true;
            done.Set();
            if (callback != null) callback(this);
        }
    }
}
