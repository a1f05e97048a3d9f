// Stands in for the Xbox avatars (Microsoft.Xna.Framework.GamerServices: AvatarDescription,
// AvatarRenderer, AvatarAnimation). The Xbox drew them; here they are loaded at once and draw nothing.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription(new byte[0]);
        }
    }

    public class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription description) { }

        public bool IsLoaded
        {
            get { return true; }
        }

        public Vector3 LightDirection { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        /// <summary>
        /// Draws nothing: there is no avatar renderer off the Xbox.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression) { }
    }

    public class AvatarAnimation
    {
        public AvatarAnimation(AvatarAnimationPreset preset) { }

        public IList<Matrix> BoneTransforms
        {
            get { return new Matrix[0]; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop) { }
    }

    public struct AvatarExpression { }

    /// <summary>
    /// Stage scripts cast their expression numbers to this.
    /// </summary>
    public enum AvatarAnimationPreset
    {
        Stand0,
    }
}
