/*
 * Loads a fixed list of textures and sound effects through the game's ContentManager ahead of
 * play. The constructor only records asset paths; doPrecache does the loading and needs the
 * world's entity manager and its game reference to be ready. ContentManager caches assets by name,
 * so later Load calls for the same paths, such as the pickup sprites and powerup sound, get the
 * asset already loaded here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class Precache
    {
        World world;

        /// <summary>
        /// Loaded assets are kept in these lists, so this object holds references to them. The name
        /// lists and asset lists are not index-aligned, because failed loads are skipped.
        /// </summary>
        List<Texture2D> textures;
        List<SoundEffect> sounds;
        List<String> textureNames, soundNames;

        public Precache(World world)
        {
            this.world = world;

            textures = new List<Texture2D>();
            textureNames = new List<string>();

            sounds = new List<SoundEffect>();
            soundNames = new List<string>();

            // Paths are content-pipeline asset names without file extensions, relative to the
            // content root.
            textureNames.Add("gfx/asteroids/asteroid_b01");
            textureNames.Add("gfx/asteroids/asteroid_m01");
            textureNames.Add("gfx/asteroids/asteroid_s01");
            textureNames.Add("gfx/enemies/mines/mine01");
            textureNames.Add("gfx/enemies/mines/mine02");
            textureNames.Add("gfx/enemies/mines/mine03");
            textureNames.Add("gfx/bullets/crescent");
            textureNames.Add("gfx/bullets/firebullet");
            textureNames.Add("gfx/bullets/laserbolt");
            textureNames.Add("gfx/bullets/simple");
            textureNames.Add("gfx/fx/shockwave");
            textureNames.Add("gfx/fx/spawn_bg");
            textureNames.Add("gfx/fx/spawn_fg");
            textureNames.Add("gfx/fx/ring");
            textureNames.Add("gfx/fx/ring-white");
            textureNames.Add("gfx/bullets/simple");
            textureNames.Add("gfx/particles/engine");
            textureNames.Add("gfx/particles/smalljunk01");
            textureNames.Add("gfx/particles/smalljunk02");
            textureNames.Add("gfx/particles/smalljunk03");
            textureNames.Add("gfx/particles/wh_spark01");
            textureNames.Add("gfx/particles/wh_spark02");
            textureNames.Add("gfx/particles/explosionstreak01");
            textureNames.Add("gfx/particles/explosionstreak02");
            textureNames.Add("gfx/particles/fireball");
            textureNames.Add("gfx/pickups/darkmatter");
            textureNames.Add("gfx/pickups/energy");
            textureNames.Add("gfx/pickups/life");
            textureNames.Add("gfx/pickups/points");
            textureNames.Add("gfx/pickups/shield");
            textureNames.Add("gfx/pickups/upgrade");
            textureNames.Add("gfx/pickups/darkmatter_hud");
            textureNames.Add("gfx/pickups/energy_hud");
            textureNames.Add("gfx/pickups/life_hud");
            textureNames.Add("gfx/pickups/points_hud");
            textureNames.Add("gfx/pickups/shield_hud");
            textureNames.Add("gfx/pickups/upgrade_hud");
            textureNames.Add("gfx/textures/blank");

            soundNames.Add("sfx/explosions/explosion01");
            soundNames.Add ("sfx/explosions/explosion02");
            soundNames.Add("sfx/explosions/explosion03");
            soundNames.Add("sfx/explosions/explosion04");
            soundNames.Add("sfx/explosions/explosion05");
            soundNames.Add("sfx/explosions/explosion06");
            soundNames.Add("sfx/explosions/explosion07");
            soundNames.Add("sfx/explosions/explosion08");
            soundNames.Add("sfx/hit/hit01");
            soundNames.Add("sfx/pickups/powerup");
            soundNames.Add("sfx/misc/alarm");
            soundNames.Add("sfx/misc/weaponchange");
            soundNames.Add("sfx/shoot/shoot01");
            soundNames.Add("sfx/shoot/fail");

        }

        public void doPrecache()
        {
            for (int i = 0; i <textureNames.Count; i++)
            {
                // Each asset loads in its own try block, so a missing or failing asset is skipped
                // and the rest still load.
                try
                {
                    textures.Add(world.getEntityManager().parameters.game.Content.Load<Texture2D>(textureNames[i]));
                }
                catch (Exception E) { } 
            }

            for (int i = 0; i < soundNames.Count; i++)
            {
                try
                {

                    sounds.Add(world.getEntityManager().parameters.game.Content.Load<SoundEffect>(soundNames[i]));
                    // Creates one playable instance from the newly loaded sound and disposes it
                    // straight away; it is not kept. If this step throws, the sound stays in the
                    // list because it was added first.
                    SoundEffectInstance seq = sounds.Last().CreateInstance();
                    seq.Dispose();


                }
                catch (Exception E) { } 
            }
        }

    }
}
