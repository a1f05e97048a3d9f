/*
 * Holds one heads-up message: its text, its author, a countdown of remaining display time, an
 * avatar name with an animation preset, and optional audio and button-wait settings.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Ikaroids
{
    class HUDMessage
    {
        public String message;
        public String author;
        public double timeRemaining;
        public String avatarName;
        public AvatarAnimationPreset animationPreset;
        public SoundEffect audioFile;
        public Boolean waitForAButton;

        /// <summary>
        /// Sets only five fields, so audioFile stays null and waitForAButton stays false until a
        /// caller assigns them.
        /// </summary>
        public HUDMessage(String message, String author, double time, String avatarName, AvatarAnimationPreset animationPreset)
        {
            this.message = message;
            this.author = author;
            this.timeRemaining = time;
            this.avatarName = avatarName;
            this.animationPreset = animationPreset;
        }

    }
}
