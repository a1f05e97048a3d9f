/*
 * Asks the first player to choose a storage device, then hands over to the main menu. The menu
 * starts either with saving enabled or, if the player accepts, without a device. Update opens the
 * device selector, callbackSelectDevice handles its answer, and callbackDeviceRequired handles the
 * follow-up question. Two flags record which dialog is pending, so Update never opens another one
 * while it waits. Declining the question loops back to the selector on a later Update.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Ikaroids {
    /// <summary>
    /// This class is a screen that asks for a storage device and moves to the main menu screen.
    /// </summary>
    class StorageSelectorScreen : GameScreen {

        private Texture2D txBackground;

        private GameParameters parameters;

        /// <summary>
        /// Set while the device selector is pending; cleared once its answer has turned into the
        /// warning box.
        /// </summary>
        private bool showingStorageDeviceSelector;

        /// <summary>
        /// Set while the continue-without-saving question is open. Together with the flag above, it
        /// keeps Update from reopening the selector.
        /// </summary>
        private bool showingFailedMessage;

        public StorageSelectorScreen(GameParameters parameters) {
            this.parameters = parameters;

            // Clearing any earlier device makes Update ask again each time this screen is created.
            parameters.playerParameters[0].storageDevice = null;
        }

        public override void LoadContent() {
            this.txBackground = this.ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/survival/bg");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {

            // Opens the selector only when no device is held, the guide is closed and neither of
            // our dialogs is pending. If opening throws, the flag stays false and the next Update
            // tries again.
            if (parameters.playerParameters[0].storageDevice == null && !Guide.IsVisible && !this.showingStorageDeviceSelector && !this.showingFailedMessage) {
                try {
                    Guide.BeginShowStorageDeviceSelector(parameters.playerParameters[0].controller, new AsyncCallback(this.callbackSelectDevice), null);
                    this.showingStorageDeviceSelector = true;
                }catch (Exception e) { }

            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public void callbackSelectDevice(IAsyncResult result) {
            StorageDevice storageDevice = Guide.EndShowStorageDeviceSelector(result);

            // A device that was picked but is no longer connected is treated the same as no pick.
            if (storageDevice != null && storageDevice.IsConnected) {

                parameters.playerParameters[0].isSaving = true;

                parameters.playerParameters[0].storageDevice = storageDevice;

                this.showNextScreen();

            } else {

                string title = "Continue without Saving?";
                string warning = "Ikaroids requires you to select a storage device to play through the Campaign Mode. Although you can play the Survival Mode without selecting a storage device, your scores will not be saved.\n\nDo you wish to continue without saving?";
                string without_saving = "Continue without saving";
                string select_device = "Select a Storage Device";

                // Wait until the guide closes.
                while (Guide.IsVisible) Thread.Sleep(10);

                // Spawn a question
                Guide.BeginShowMessageBox(title, warning, new string[] { without_saving, select_device }, 0, MessageBoxIcon.Warning, new AsyncCallback(this.callbackDeviceRequired), null);

                // The sleep loop above blocks this callback until the selector's guide has closed,
                // because a new message box cannot open while the guide is visible. The flags
                // switch only after the question has been requested.
                this.showingStorageDeviceSelector = false;
                this.showingFailedMessage = true;
            }
        }

        public void callbackDeviceRequired(IAsyncResult result) {

            // A null choice means the box closed without a pick. Only choice 0, continue without
            // saving, moves on; anything else clears the flags below, so the next Update reopens
            // the selector.
            int? choice = Guide.EndShowMessageBox(result);

            // If true, moves on without saving
            if (choice != null && choice == 0){
                parameters.playerParameters[0].isSaving = false;
                parameters.playerParameters[0].storageDevice = null;
                this.showNextScreen();
            }
            this.showingFailedMessage = false;
            this.showingStorageDeviceSelector = false;
        }

        /// <summary>
        /// Exits this screen and passes the control to the main menu.
        /// </summary>
        private void showNextScreen() {
            // Exits this screen before queuing the main menu, which gets the same parameters,
            // including the chosen device or none.
            this.ExitScreen();
            this.ScreenManager.AddScreen(new MainMenuScreen(this.parameters));
        }

        public override void HandleInput(InputState input) {
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime) {
            this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            this.ScreenManager.SpriteBatch.Draw(this.txBackground, Vector2.Zero, Color.White);

            this.ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
