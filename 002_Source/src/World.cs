/*
 * Runs one stage shared by all players. It owns a content manager, the entity, particle and event
 * managers, stage geometry, per-player cameras and viewports, the post-process target and pad
 * rumble. Update scales frame time by timeMultiplier and passes it to particles, entities, events,
 * cameras and rumble in that order, while the shared parameter timers get the unscaled time. Draw
 * renders every camera's split-screen viewport into an off-screen target, then copies it to the
 * screen through an effect whose rectangle covers the views of ships in dark matter mode. Cameras
 * and viewports are rebuilt for one or two players in the constructor and whenever the stage
 * boundary is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    // Defines one "level" in the game world - shared among all players (or all AI)
    class World
    {
        // Reference to the main game object
        protected Game                                  game;

        // Reference to global parameters
        protected GameParameters parameters;

        // Plugin for loading assets
        public ContentManager                           Content;

        // All the layers that make up the background
        protected ArrayList                             worldLayers;

        // Which layer is the primary background layer
        protected WorldLayer                            activeWorldLayer;

        // Track for this stage
        protected Song                                  stageSong;

        // Contains entity manager
        protected EntityManager                         entityManager;

        // Contains particle manager
        protected ParticleManager                       particleManager;

        // Contains event manager
        protected EventManager                          eventManager;

        // Contains stage geometry
        protected StageGeometry                         stageGeometry;

        // Contains cameras for an arbitrary number of players
        protected Camera2D[]                            cameras;

        // Contains viewports for an arbitrary number of players
        protected Viewport[]                            viewports;

        // Camera positions (for recalling later)
        protected Vector2                               cameraStartPosition;

        // Avatar manager
        protected WorldAvatarManager                    avatarManager;

        // Contains precache for world geometry
        protected Precache                              precache;

        // Render targets
        private RenderTarget2D                          postprocessRenderTarget;

        // Textures
        private Texture2D                               postprocessTexture;

        // Effect
        private Effect                                  postprocessEffect;

        // Reference to HUD
        protected HUD                                   hudReference;

        // Keep track of controller vibrations
        protected float                                 leftPadVibration;
        /// <summary>
        /// Left and right motor strengths shared by every active pad. addRumble keeps them between
        /// 0 and 1, and updateRumble makes them decay.
        /// </summary>
        protected float                                 rightPadVibration;
        /// <summary>
        /// Decay of both strengths per second of stage time; at 1.0, a full-strength rumble fades
        /// out in one second.
        /// </summary>
        protected float                                 rumbleDropOffRate;

        public ArrayList getWorldLayers()
        { return worldLayers; }

        public void setActiveWorldLayerByIndex(int i)
        {
            // The cast requires the entry to be a WorldLayer. An index outside the list throws
            // from the ArrayList indexer.
            activeWorldLayer = (WorldLayer)worldLayers[i];
        }

        public void loadSongAndPlay(string trackName)
        {
            // The song is loaded every time, but it is only played, at the configured volume, when
            // music is enabled.
            stageSong = Content.Load<Song>("music/soundtrack/" + trackName);

            if (parameters.gameOptions.playMusic)
            {
                MediaPlayer.Volume = parameters.gameOptions.musicVolume;
                MediaPlayer.Play(stageSong);
            }
        }

        public EntityManager getEntityManager()
        { return entityManager; }

        public ParticleManager getParticleManager()
        { return particleManager; }

        public EventManager getEventManager()
        { return eventManager; }

        public StageGeometry getStageGeometry()
        { return stageGeometry; }

        /// <summary>
        /// Camera and viewport counts always match, because initialiseCameras builds both arrays
        /// with the same length.
        /// </summary>
        public int getCameraCount()
        { return cameras.Length; }

        public Camera2D getCamera(int i)
        { return cameras[i]; }

        public int getViewportCount()
        { return viewports.Length; }

        public Viewport getViewport(int i)
        { return viewports[i]; }

        // Allows us to control the time of the stage (for slowmo etc.)
        protected double timeMultiplier = 1.0f;
        /// <summary>
        /// Update multiplies both total and elapsed time by this factor, so 0.5 hands a 16 ms frame
        /// to the stage as 8 ms.
        /// </summary>
        public double getTimeMultiplier()
        { return timeMultiplier; }
        public void setTimeMultiplier(double value)
        { timeMultiplier = value; }

        // Toggle rumble
        protected bool rumbleEnabled = true;

        // Constructor
        public World(Game game, GameParameters rules)
        {
            this.game                                   = game;
            this.parameters                             = rules;

            cameraStartPosition                         = new Vector2(0, 0);
            Content                                     = new ContentManager(game.Services, "Content");

            // The managers and the precache are given this world, so they can reach the rest of
            // the stage through its getters.
            avatarManager                               = new WorldAvatarManager();
            entityManager                               = new EntityManager(this, rules);
            eventManager                                = new EventManager(this, rules);
            particleManager                             = new ParticleManager(this);
            stageGeometry                               = new StageGeometry();

            precache                                    = new Precache(this);

            worldLayers                                 = new ArrayList();

            // Load the standard cameras for split screen. We do this to ensure we have them even if
            // the pass of stage data does not contain camera set-up information.
            initialiseCameras();

            // The post-process target matches the back buffer's size and multisample count, so
            // Draw can lay it back at the origin at full size. Its contents are not kept between
            // uses, which is why Draw clears it right after binding it.
            GraphicsDevice device = parameters.game.GraphicsDevice;
            postprocessRenderTarget = new RenderTarget2D(
                device,
                device.PresentationParameters.BackBufferWidth,
                device.PresentationParameters.BackBufferHeight,
                false, SurfaceFormat.Color,
                DepthFormat.None,
                device.PresentationParameters.MultiSampleCount,
                RenderTargetUsage.DiscardContents);

            // RenderTarget2D derives from Texture2D, so this is the same object used as a texture.
            postprocessTexture = postprocessRenderTarget;

            // The effect is loaded through the game's content manager rather than this world's
            // Content, so UnloadContent does not release it.
            postprocessEffect = parameters.game.Content.Load<Effect>("effects/DarkMatter");

            leftPadVibration = 0;
            rightPadVibration = 0;
            // A drop-off of 1.0 per second, and rumble follows the pad-vibration option from the
            // start.
            rumbleDropOffRate = 1.0f;

            // Enable rumble if the options allow it
            rumbleEnabled = parameters.gameOptions.vibratePads;
        }

        // Clean up
        public void UnloadContent()
        {
            // Music is stopped only when the game controls the media player and this stage's song
            // is the one playing, so a track started elsewhere keeps going.
            if (MediaPlayer.GameHasControl && MediaPlayer.Queue.ActiveSong == stageSong)
            {
                MediaPlayer.Stop();
            }

            // Physics threads are stopped before the render target and content are released.
            entityManager.stopPhysicsThreads();
            postprocessRenderTarget.Dispose();
            Content.Unload();
            GC.Collect();

            // turnOffRumble also disables rumble, so updateRumble stops sending vibration until
            // turnOnRumble is called.
            turnOffRumble();
        }

        ~World()
        {
            // The finalizer also zeroes the pads, in case UnloadContent was never called.
            turnOffRumble();
        }

        // Draw world geometry
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The current viewport is saved and restored at the end, because the loop switches
            // viewports for each camera.
            Viewport oldViewport = game.GraphicsDevice.Viewport;
            GraphicsDevice device = parameters.game.GraphicsDevice;

            // All camera views are drawn into the one off-screen target, each within its own
            // viewport.
            device.SetRenderTarget(postprocessRenderTarget);
            device.Clear(Color.Black);

            for (int i = 0; i < cameras.Length; i++)
            {
                game.GraphicsDevice.Viewport        = viewports[i];

                // Draw the world geometry behind the players
                activeWorldLayer.Draw(spriteBatch, gameTime, cameras[i]);

                // Refresh sprite batch with this camera's position
                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, null, null, null, null, cameras[i].getTransformMatrix());

                // Draw the particles
                particleManager.Draw(spriteBatch, gameTime);

                // With BackToFront sorting, layer depth decides how sprites stack, so drawing
                // particles before entities does not put them underneath.
                entityManager.Draw(spriteBatch, gameTime, cameras[i]);

                spriteBatch.End();
            }

            // Unbinding the target sends drawing back to the back buffer for the composite pass.
            device.SetRenderTarget(null);

            // Cast render target to texture
            postprocessTexture = postprocessRenderTarget;

            // Set the area to apply the dark mater effect to - this is between the centers of the
            // player ships - the main full screen texture is overlaid with a red boarder.
            Vector4 effectRectangle = Vector4.Zero;
            // A zero rectangle leaves the effect off. A single player in dark matter mode gets
            // (0,0,1,1), which covers the whole screen.
            if (parameters.persistent.players == 1 && entityManager.getPlayerShip(0).inDarkMatterMode()) { 
                effectRectangle = new Vector4(0,0,1,1);
            }

            // With two players, each split-screen half gets the effect only when its own ship is
            // in dark matter mode. Both ships give the full screen, ship 0 alone gives the left
            // half and ship 1 alone gives the right half, matching viewports 0 and 1.
            if (parameters.persistent.players == 2)
            {
                if (!entityManager.getPlayerShip(0).inDarkMatterMode() && !entityManager.getPlayerShip(1).inDarkMatterMode())
                {
                   effectRectangle = Vector4.Zero;
                }
                else if (entityManager.getPlayerShip(0).inDarkMatterMode() && entityManager.getPlayerShip(1).inDarkMatterMode())
                {
                    effectRectangle = new Vector4(0, 0, 1, 1);
                }
                else if (entityManager.getPlayerShip(0).inDarkMatterMode() && !entityManager.getPlayerShip(1).inDarkMatterMode())
                {
                    effectRectangle = new Vector4(0, 0, 0.5f, 1);
                }
                else
                {
                    effectRectangle = new Vector4(0.5f, 0, 1, 1);
                }
            }

            // The parameter name must match the one declared in the DarkMatter effect, or the
            // lookup fails.
            postprocessEffect.Parameters["effectRectangle"].SetValue(effectRectangle);

            // The composite is drawn opaque through the effect, replacing whatever is already on
            // the back buffer.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, postprocessEffect);
            spriteBatch.Draw(postprocessTexture, Vector2.Zero, Color.White);
            spriteBatch.End();

            game.GraphicsDevice.Viewport = oldViewport;
        }

        // Interface with player(s)
        public void HandlePlayerInput(int player, int controllerIndex, InputState input)
        {
            // Y is edge-detected so that holding it does not retrigger. While canJumpOut is set, a
            // press marks this player game over and gives their ship the jump-out behaviour.
            if (input.CurrentGamePadStates[controllerIndex].IsButtonDown(Buttons.Y))
            {
                if (input.LastGamePadStates[controllerIndex].IsButtonUp(Buttons.Y))
                {
                    if (parameters.canJumpOut)
                    {
                        parameters.playerParameters[player].gameOver = true;
                        Entity ship = entityManager.entityByType[(int)EntityType.PlayerShip][player];
                        ship.addBehaviour(new BehaviourPlayerJumpOut(ship));
                    }
                }
            }

            if (parameters.canJumpOut)
            {
                // While jumping out is allowed, an autoJumpTimer of exactly zero forces the same
                // jump-out without a button press.
                if (parameters.autoJumpTimer == 0)
                {
                    parameters.playerParameters[player].gameOver = true;
                    Entity ship = entityManager.entityByType[(int)EntityType.PlayerShip][player];
                    ship.addBehaviour(new BehaviourPlayerJumpOut(ship));
                }
            }


            // Let entity manager handle the rest
            entityManager.HandlePlayerInput(player, controllerIndex, input);
        }

        // Update entities
        public void Update(GameTime gameTime)
        {
            GameTime stageTime;
            // A scaled GameTime is built only when the multiplier is not 1. Both the total and
            // elapsed ticks are multiplied and truncated, so at 0.5 a 166,667-tick frame (about
            // 16.7 ms) becomes 83,333 ticks.
            if (timeMultiplier != 1.0f)
            {
                stageTime = new GameTime(new TimeSpan((long)(gameTime.TotalGameTime.Ticks * timeMultiplier)), new TimeSpan((long)(gameTime.ElapsedGameTime.Ticks * timeMultiplier)));
            }
            else
            {
                stageTime = gameTime;
            }

            // Update particles
            particleManager.Update(stageTime);

            // Update entities
            entityManager.Update(stageTime);

            // Update events
            eventManager.Update(stageTime);

            // Camera
            UpdateCamera(stageTime);

            // Controllers
            parameters.updateTimers(gameTime);

            // Rumble
            updateRumble(stageTime);

            // In survival games, once levelTimer passes 900 the persistent difficulty is raised to
            // Hard. It stays Hard, because the check skips games that are already on Hard.
            if (parameters.persistent.difficulty != GameDifficulty.Hard && parameters.gameType == GameType.Survival)
            {
                if (parameters.levelTimer > 900.0f)
                {
                    parameters.persistent.difficulty = GameDifficulty.Hard;
                }
            }
        }

        // Update any controller rumble
        public void updateRumble(GameTime gameTime)
        {
            if (rumbleEnabled)
            {
                // Each strength falls by rumbleDropOffRate times the frame's seconds and stops at
                // zero. For example, 0.8 at a rate of 1.0 over a 0.1 s frame becomes 0.7.
                if (rightPadVibration > 0)
                {
                    rightPadVibration -= (float)(rumbleDropOffRate * gameTime.ElapsedGameTime.TotalSeconds);
                    if (rightPadVibration < 0)
                    {
                        rightPadVibration = 0;
                    }
                }

                if (leftPadVibration > 0)
                {
                    leftPadVibration -= (float)(rumbleDropOffRate * gameTime.ElapsedGameTime.TotalSeconds);
                    if (leftPadVibration < 0)
                    {
                        leftPadVibration = 0;
                    }
                }

                // Player one's pad always gets both strengths, and in two-player games player
                // two's pad gets the same values.
                GamePad.SetVibration(parameters.playerParameters[0].controller, leftPadVibration, rightPadVibration);

                if (parameters.persistent.players == 2)
                {
                    GamePad.SetVibration(parameters.playerParameters[1].controller, leftPadVibration, rightPadVibration);
                }
            } else {
                // When rumble is disabled, leftover nonzero strengths trigger turnOffRumble, which
                // zeroes them and the pads, so it repeats only if addRumble raises them again.
                if (rightPadVibration > 0 || leftPadVibration > 0)
                {
                    turnOffRumble();
                }
            }
        }

        public void turnOffRumble()
        {
            leftPadVibration = 0;
            rightPadVibration = 0;

            GamePad.SetVibration(parameters.playerParameters[0].controller, leftPadVibration, rightPadVibration);

            if (parameters.persistent.players == 2)
            {
                GamePad.SetVibration(parameters.playerParameters[1].controller, leftPadVibration, rightPadVibration);
            }

            rumbleEnabled = false;
        }

        public void turnOnRumble()
        {
            // Rumble comes back on only if the pad-vibration option allows it. turnOffRumble, in
            // contrast, disables it unconditionally.
            if (parameters.gameOptions.vibratePads)
            {
                rumbleEnabled = true;
            }
        }

        public void addRumble(float left, float right)
        {
            // Strengths accumulate and each is clamped to 0..1, so a negative argument lowers
            // rumble. For example, 0.7 plus 0.5 gives 1.0.
            leftPadVibration  += left;
            rightPadVibration += right;

            if (leftPadVibration > 1.0f)
            {
                leftPadVibration = 1.0f;
            }
            else if (leftPadVibration < 0.0f)
            {
                leftPadVibration = 0.0f;
            }

            if (rightPadVibration > 1.0f)
            {
                rightPadVibration = 1.0f;
            }
            else if (rightPadVibration < 0.0f)
            {
                rightPadVibration = 0.0f;
            }
        }

        // Entities and Events call this (in their constructor) to set up the stage boundaries
        // BEFORE any other sprites are loaded - this allows for collision detection and camera movement etc.
        // to be handled
        public void setAbsoluteBoundary(TRectangleF boundary)
        {
            // Resetting the start position and rebuilding the cameras discards wherever the
            // cameras had moved before.
            cameraStartPosition = new Vector2(0, 0);
            entityManager.setAbsoluteBoundary(boundary);

            initialiseCameras();
        }

        // Initialise cameras
        public void initialiseCameras()
        {
            // The standard resoulution we are using
            int resolutionHorizontal = 1280;
            int resolutionVertical = 720;

            // One player gets a single 1280×720 view at zoom 0.5. Two players get side-by-side
            // 640×720 views at zoom 0.4, the second starting at x = 640. Any other player count
            // leaves the existing arrays unchanged.
            if (parameters.persistent.players == 1)
            {
                cameras = new Camera2D[1];

                cameras[0] = new Camera2D(parameters.game.GraphicsDevice, cameraStartPosition);
                cameras[0].setZoom(new Vector2(0.5f, 0.5f));
                cameras[0].setViewportWidth(resolutionHorizontal);
                cameras[0].setViewportHeight(resolutionVertical);

                viewports = new Viewport[1];

                viewports[0] = new Viewport();
                viewports[0].X = 0;
                viewports[0].Y = 0;
                viewports[0].Width = resolutionHorizontal;
                viewports[0].Height = resolutionVertical;
            }

            if (parameters.persistent.players == 2)
            {
                cameras = new Camera2D[2];

                cameras[0] = new Camera2D(parameters.game.GraphicsDevice, cameraStartPosition);
                cameras[0].setZoom(new Vector2(0.40f, 0.40f));
                cameras[0].setViewportWidth(resolutionHorizontal / 2);
                cameras[0].setViewportHeight(resolutionVertical);

                cameras[1] = new Camera2D(parameters.game.GraphicsDevice, cameraStartPosition);
                cameras[1].setZoom(new Vector2(0.40f, 0.40f));
                cameras[1].setViewportWidth(resolutionHorizontal / 2);
                cameras[1].setViewportHeight(resolutionVertical);

                viewports = new Viewport[2];
                viewports[0] = new Viewport();
                viewports[0].X = 0;
                viewports[0].Y = 0;
                viewports[0].Width = resolutionHorizontal / 2;
                viewports[0].Height = resolutionVertical;

                viewports[1] = new Viewport();
                viewports[1].X = resolutionHorizontal / 2;
                viewports[1].Y = 0;
                viewports[1].Width = (resolutionHorizontal / 2);
                viewports[1].Height = resolutionVertical;
            }
        }

        // Keep cameras centered on stage
        public void UpdateCamera(GameTime gameTime)
        {
            for (int i = 0; i < parameters.persistent.players; i++)
            {
                // Camera i follows player ship i only while that ship's energy is at least zero,
                // and only then is the camera updated.
                if (entityManager.entityByType[(int)EntityType.PlayerShip][i].getEnergy() >= 0)
                {
                    Vector2 playerPos = entityManager.entityByType[(int)EntityType.PlayerShip][i].getPosition();
                    TRectangleF cameraViewport = cameras[i].getVisibleRectangle();

                    Vector2 movementNeeded = new Vector2(0,0);
                    // The ship moves freely within the middle band, from 45% to 55%, of the
                    // visible area on each axis, and past it the camera shifts by the overshoot.
                    // For example, with a view at X 0 and width 1000, a ship at 600 moves the
                    // camera 50 to the right.
                    if (playerPos.X > cameraViewport.X + (cameraViewport.Width * 0.55f))
                    {
                        movementNeeded.X += playerPos.X - (cameraViewport.X + (cameraViewport.Width * 0.55f));
                    }
                    else if (playerPos.X < cameraViewport.X + (cameraViewport.Width * 0.45f))
                    {
                        movementNeeded.X -= (cameraViewport.X + (cameraViewport.Width * 0.45f) - playerPos.X);
                    }

                    if (playerPos.Y > cameraViewport.Y + (cameraViewport.Height * 0.55f))
                    {
                        movementNeeded.Y += playerPos.Y - (cameraViewport.Y + (cameraViewport.Height * 0.55f));
                    }
                    else if (playerPos.Y < cameraViewport.Y + (cameraViewport.Height * 0.45))
                    {
                        movementNeeded.Y -= (cameraViewport.Y + (cameraViewport.Height * 0.45f) - playerPos.Y);
                    }

                    if (movementNeeded != Vector2.Zero)
                    {
                        cameras[i].Translate(movementNeeded);
                    }

                    // If we've wandered outside the absolute boundary, bring us back in
                    TRectangleF newCameraViewport = cameras[i].getVisibleRectangle();
                    // The view is kept within 220 units of the boundary's left and right sides and
                    // 140 of its top and bottom. The new position is offset by half the view size
                    // from the limit, since the camera is positioned by its centre.
                    if (newCameraViewport.X < entityManager.getAbsoluteBoundary().X - 220)
                    {
                        cameras[i].setPosition(new Vector2(entityManager.getAbsoluteBoundary().X - 220 + (newCameraViewport.Width / 2), cameras[i].getPosition().Y));
                    }
                    if (newCameraViewport.Right > entityManager.getAbsoluteBoundary().Right + 220)
                    {
                        cameras[i].setPosition(new Vector2(entityManager.getAbsoluteBoundary().Right + 220 - (newCameraViewport.Width / 2), cameras[i].getPosition().Y));
                    }
                    if (newCameraViewport.Y < entityManager.getAbsoluteBoundary().Y - 140)
                    {
                        cameras[i].setPosition(new Vector2(cameras[i].getPosition().X, entityManager.getAbsoluteBoundary().Y - 140 + (newCameraViewport.Height / 2)));
                    }
                    if (newCameraViewport.Bottom > entityManager.getAbsoluteBoundary().Bottom + 140)
                    {
                        cameras[i].setPosition(new Vector2(cameras[i].getPosition().X, entityManager.getAbsoluteBoundary().Bottom + 140 - (newCameraViewport.Height / 2)));
                    }

                    // The camera is updated after any move or clamp, so it works with this frame's
                    // final position.
                    cameras[i].Update(gameTime);
                }
            }
        }

        public WorldAvatarManager getAvatarManager()
        { return avatarManager; }

        public void doPrecache()
        {
            // Delegates to the precache built in the constructor for this world.
            precache.doPrecache();
        }

        public void setHudReference(HUD hud)
        {
            hudReference = hud;
        }

        public HUD getHudReference()
        {
            return hudReference;
        }
    }
}
