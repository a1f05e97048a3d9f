using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
namespace Ikaroids
{
    /// <summary>
    /// Builds a cache of avatar descriptions and renderers keyed by string. cacheAvatar builds both
    /// from raw description bytes, replaces any existing entry for the key, and blocks the calling
    /// thread, polling every millisecond, until the renderer reports IsLoaded. Description lookups
    /// fall back to one random description created at construction. Renderer lookups return null
    /// for unknown keys; the default renderer is never returned.
    /// </summary>
    class WorldAvatarManager
    {
        private Dictionary<string, AvatarDescription> avatarDescriptions;
        private Dictionary<string, AvatarRenderer> avatarRenderers;
        private AvatarDescription defaultAvatarDescription;
        private AvatarRenderer defaultAvatarRenderer;

        public WorldAvatarManager()
        {
            avatarDescriptions = new Dictionary<string,AvatarDescription>();
            avatarRenderers = new Dictionary<string, AvatarRenderer>();
            // Created once per manager, so every unknown key gets the same random appearance.
            defaultAvatarDescription = AvatarDescription.CreateRandom();
            defaultAvatarRenderer = new AvatarRenderer(defaultAvatarDescription);
        }

        public void cacheAvatar(string key, byte[] avatarDescription)
        {
            string encoded = System.Convert.ToBase64String(avatarDescription);
            avatarDescriptions[key] = new AvatarDescription(avatarDescription);
            avatarRenderers[key] = new AvatarRenderer(avatarDescriptions[key]);
            while (!avatarRenderers[key].IsLoaded)
            {
                System.Threading.Thread.Sleep(1);
            }
        }

        public AvatarDescription getAvatarDescription(string key)
        {
            if (avatarDescriptions.ContainsKey(key))
            {
                return avatarDescriptions[key];
            }
            return defaultAvatarDescription;
        }

        public AvatarRenderer getAvatarRenderer(string key)
        {
            if (avatarRenderers.ContainsKey(key))
            {
                return avatarRenderers[key];
            }
            return null;
        }

    }
}
