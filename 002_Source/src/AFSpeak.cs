/*
 * Builds a HUD message with text, sender, avatar and expression from a trigger's parameters and
 * queues it on the world's HUD. It can also attach a voice clip and a wait-for-button flag. Time
 * defaults to 5 and expression to 0 when they are unset. Any failure while reading parameters
 * drops the message silently.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Ikaroids {

	/// <summary>
	/// Action Function to display a message from an avatar on-screen.
	/// </summary>
	class AFSpeak : ActionFunction {
		public AFSpeak(World world, GameParameters gameParams) : base(world, gameParams) { }

		public override void execute(ParameterSet parameters) {
			try {
				string message = parameters.getParameterAsString("message");
				string from = parameters.getParameterAsString("from");
                string avatarFile = parameters.getParameterAsString("avatar");
				double time = parameters.isParameterSet("time") ? parameters.getParameterAsDouble("time") : 5;
				int expression = parameters.isParameterSet("expression") ? parameters.getParameterAsInt("expression") : 0;

				// Empty text or sender skips the message; a null one makes Length throw, and the
				// outer catch drops it the same way.
				if (message.Length == 0 || from.Length == 0) return;

                // The integer expression is cast straight to AvatarAnimationPreset, so it must
                // equal one of that enum's values to select a defined preset.
                HUDMessage hudMessage = new HUDMessage(message, from, time, avatarFile, (AvatarAnimationPreset)expression);

				if (parameters.isParameterSet("audio")) {
                    string file = parameters.getParameterAsString("audio");
                    try {
                        // Clips are loaded from the voice/ content folder. Only a
                        // ContentLoadException is handled here, so a missing clip still lets the
                        // message queue without audio.
                        hudMessage.audioFile = this.gameParams.game.Content.Load<SoundEffect>("voice/" + file);
                    } catch (Microsoft.Xna.Framework.Content.ContentLoadException) {
                        // A missing voice leaves the message to be read.
                    }

                }

                if (parameters.isParameterSet("wait")) {
                    hudMessage.waitForAButton = true;
                }


				// With no HUD attached, the message is built but discarded.
				if(this.world.getHudReference() != null)
					this.world.getHudReference().queueMessage(hudMessage);

			} catch (System.Exception) { }
		}

		public override bool checkIntegrity(ParameterSet parameters) {
			if (!parameters.isParameterSet("message") || !parameters.isParameterSet("from") || !parameters.isParameterSet("time")) {
				this.integrityMessage = "AFSpeak requires parameters 'message', 'from' and 'time'.";
				return false;
			}

			return true;
		}
	}
}
