/*
 * Draws a debugging overlay on top of a game: a frames-per-second counter and four tinted bars
 * marking a border of adjustable width around the viewport, with a readout of the share of the
 * screen left inside it. Update reads all four gamepads each frame and keeps the previous
 * readings, so only new presses count. One button combination shows or hides both parts together,
 * and a pair of buttons widens or narrows the border in 1% steps. Draw counts frames, which Update
 * turns into a rate once per second, and lays out the bars from the current viewport size on every
 * call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using IGEval;

namespace IGEval
{
    //control scheme: either shoulder buttons or dpad left/right for overlay size changing
    //overlay is yellow by default, but can be changed, as can the text color
    public class IGEvalComponent : DrawableGameComponent
    {
        /// <summary>
        /// Loads the font and pixel texture from embedded resources rather than from the game's
        /// content folder; it is created in the constructor and used in LoadContent.
        /// </summary>
        ContentManager contentManager;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Indexed by player number 0 to 3; lastPadStates holds the previous Update's reading, so a
        /// button counts only on the frame it goes from released to pressed.
        /// </summary>
        GamePadState[] currentPadStates;
        GamePadState[] lastPadStates;

        SpriteFont defaultFont;
        Texture2D pixelTexture;

        Color textColor;
        Game game;
        IGEvalControlScheme controlScheme;
        Color overscanColor;
        bool drawOverscan = true;
        /// <summary>
        /// Fraction of the viewport's width and height taken by each side of the border, kept
        /// between minOverscan and maxOverscan; 0.05 leaves 90% of each dimension inside.
        /// </summary>
        float overscanPercentage = 0.05f;
        float overscanIncrement = 0.01f;
        float maxOverscan = 0.1f;
        float minOverscan = 0.0f;
        /// <summary>
        /// Reused on each Draw and rebuilt from the viewport, so the bars follow changes in
        /// resolution.
        /// </summary>
        Rectangle topRect, bottomRect, leftRect, rightRect;
        Vector2 overscanTextPosition = Vector2.Zero;
        bool drawFramerate = true;
        /// <summary>
        /// Time gathered toward the next one-second sample; frameCounter counts Draw calls since
        /// the last sample, and frameRate holds the last finished count.
        /// </summary>
        TimeSpan fpsElapsedTime = TimeSpan.Zero;
        int frameRate = 0;
        int frameCounter = 0;
        Vector2 fpsDrawPosition = Vector2.Zero;

        public void setTextColor(Color c)
        {
            textColor = c;
        }

        public void setOverlayColor(Color c)
        {
            overscanColor = c;
        }

        public void setControlScheme(IGEvalControlScheme cs)
        {
            controlScheme = cs;
        }

        public int getCurrentFPS()
        {
            return frameRate;
        }

        public IGEvalComponent(Game game, IGEvalControlScheme controlScheme, Color overlayColor, Color textColor) : base(game)
        {
            this.game = game;

            this.contentManager = new ResourceContentManager(game.Services, IGEvalResources.ResourceManager);

            lastPadStates = new GamePadState[4];
            currentPadStates = new GamePadState[4];

            topRect = bottomRect = leftRect = rightRect = new Rectangle();

            this.controlScheme = controlScheme;
            this.textColor = textColor;
            overscanColor = overlayColor;

            // Both arrays start with the same reading, so a button already held when the component
            // is built does not count as a new press on the first Update.
            for (int i = 0; i < 4; ++i)
            {
                lastPadStates[i] = GamePad.GetState((PlayerIndex)i);
                currentPadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// Uses shoulder-button controls and half-transparent black text by default.
        /// </summary>
        public IGEvalComponent(Game game) : this(game, IGEvalControlScheme.ControlSchemeShoulderButtons, Color.Yellow, new Color(0.0f, 0.0f, 0.0f, 0.5f))
        {
        }

        public IGEvalComponent(Game game, IGEvalControlScheme controlScheme) : this(game, controlScheme, Color.Yellow, new Color(0.0f, 0.0f, 0.0f, 0.5f))
        {     
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.Game.GraphicsDevice);

            // Asset names must match entries in IGEvalResources, and Draw uses both assets, so
            // loading has to happen before the first Draw.
            defaultFont = contentManager.Load<SpriteFont>("mainfont");
            pixelTexture = contentManager.Load<Texture2D>("pixel");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < 4; ++i)
            {
                // The states are shifted before the new read, so every check in this frame,
                // including those in updateOverscan, compares against the previous frame.
                lastPadStates[i] = currentPadStates[i];
                currentPadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            //here we check if we want to display the framerate/overscan
            for(int i = 0; i < 4; ++i)
            {
                if(controlScheme == IGEvalControlScheme.ControlSchemeShoulderButtons)
                {
                    // Toggles when both shoulders are down now and at least one was up last frame,
                    // so holding both flips the display once rather than on every frame.
                    if (currentPadStates[i].Buttons.LeftShoulder == ButtonState.Pressed && currentPadStates[i].Buttons.RightShoulder == ButtonState.Pressed && (lastPadStates[i].Buttons.LeftShoulder != ButtonState.Pressed || lastPadStates[i].Buttons.RightShoulder != ButtonState.Pressed))
                    {
                        // Both flags start true and flip only here, together, so the counter and
                        // the bars show or hide as one.
                        drawFramerate = !drawFramerate;
                        drawOverscan = !drawOverscan;
                    }
                }

                if(controlScheme == IGEvalControlScheme.ControlSchemeDPad)
                {
                    if (currentPadStates[i].DPad.Up == ButtonState.Pressed && lastPadStates[i].DPad.Up != ButtonState.Pressed)
                    {
                        drawFramerate = !drawFramerate;
                        drawOverscan = !drawOverscan;
                    }
                }
            }

            updateFrameRateCounter(gameTime);
            updateOverscan(gameTime);

            base.Update(gameTime);
        }

        public void updateFrameRateCounter(GameTime gameTime)
        {
            // Once more than one second has built up, the Draw calls counted in that span become
            // the new rate. Subtracting one second instead of resetting keeps the overshoot, so
            // 1.016 s leaves 0.016 s toward the next sample.
            fpsElapsedTime += gameTime.ElapsedGameTime;

            if (fpsElapsedTime > TimeSpan.FromSeconds(1))
            {
                fpsElapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public void updateOverscan(GameTime gameTime)
        {
            // The border size cannot be changed while the overlay is hidden.
            if (!drawOverscan)
                return;

            // Any of the four pads can resize the border; each new press moves it by
            // overscanIncrement and is clamped to the 0.0 to 0.1 range, so 0.1 plus 0.01 stays
            // 0.1.
            for (int i = 0; i < 4; ++i)
            {
                if (controlScheme == IGEvalControlScheme.ControlSchemeShoulderButtons)
                {
                    if (currentPadStates[i].Buttons.RightShoulder == ButtonState.Pressed && lastPadStates[i].Buttons.RightShoulder != ButtonState.Pressed)
                    {
                        overscanPercentage += overscanIncrement;
                        if (overscanPercentage > maxOverscan)
                        {
                            overscanPercentage = maxOverscan;
                        }
                    }

                    if (currentPadStates[i].Buttons.LeftShoulder == ButtonState.Pressed && lastPadStates[i].Buttons.LeftShoulder != ButtonState.Pressed)
                    {
                        overscanPercentage -= overscanIncrement;
                        if (overscanPercentage < minOverscan)
                        {
                            overscanPercentage = minOverscan;
                        }
                    }
                }

                if(controlScheme == IGEvalControlScheme.ControlSchemeDPad)
                {
                    if(currentPadStates[i].DPad.Right == ButtonState.Pressed && lastPadStates[i].DPad.Right != ButtonState.Pressed)
                    {
                        overscanPercentage += overscanIncrement;
                        if (overscanPercentage > maxOverscan)
                        {
                            overscanPercentage = maxOverscan;
                        }
                    }

                    if(currentPadStates[i].DPad.Left == ButtonState.Pressed && lastPadStates[i].DPad.Left != ButtonState.Pressed)
                    {
                        overscanPercentage -= overscanIncrement;
                        if (overscanPercentage < minOverscan)
                        {
                            overscanPercentage = minOverscan;
                        }
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++; //every draw call counts as a frame

            spriteBatch.Begin();

            if(drawFramerate)
            {
                //draw framecounter in the top left corner inside the overscan area
                fpsDrawPosition.X = this.game.GraphicsDevice.Viewport.X + overscanPercentage * this.game.GraphicsDevice.Viewport.Width;
                fpsDrawPosition.Y = this.game.GraphicsDevice.Viewport.Y + overscanPercentage * this.game.GraphicsDevice.Viewport.Height;
                spriteBatch.DrawString(defaultFont, ("FPS: " + frameRate), fpsDrawPosition, textColor);
            }
            
            if(drawOverscan)
            {
                //draw overscan as 4 rects (around the center)
                topRect.Location = new Point(0, 0);
                // The top and bottom bars span the full width, while the side bars fill only the
                // height between them, so the four bars never overlap. For a 1280×720 viewport at
                // 0.05, top and bottom are 1280×36 with the bottom bar at y 684, and the sides are
                // 64×648 at y 36, with the right bar at x 1216.
                topRect.Width = this.game.GraphicsDevice.Viewport.Width;
                topRect.Height = (int)(this.game.GraphicsDevice.Viewport.Height * overscanPercentage);

                bottomRect.Location = new Point(0, (int)(this.game.GraphicsDevice.Viewport.Height * (1.0f - overscanPercentage)));
                bottomRect.Width = this.game.GraphicsDevice.Viewport.Width;
                bottomRect.Height = (int)(this.game.GraphicsDevice.Viewport.Height * overscanPercentage);

                leftRect.Location = new Point(0, (int)(this.game.GraphicsDevice.Viewport.Height * overscanPercentage));
                leftRect.Width = (int)(this.game.GraphicsDevice.Viewport.Width * overscanPercentage);
                leftRect.Height = (int)(this.game.GraphicsDevice.Viewport.Height * (1.0f - 2.0f * overscanPercentage));

                rightRect.Location = new Point((int)(this.game.GraphicsDevice.Viewport.Width * (1.0f - overscanPercentage)), (int)(this.game.GraphicsDevice.Viewport.Height * overscanPercentage));
                rightRect.Width = (int)(this.game.GraphicsDevice.Viewport.Width * overscanPercentage);
                rightRect.Height = (int)(this.game.GraphicsDevice.Viewport.Height * (1.0f - 2.0f * overscanPercentage));

                overscanTextPosition.X = this.game.GraphicsDevice.Viewport.X + overscanPercentage * this.game.GraphicsDevice.Viewport.Width;
                // Places the size readout 40 pixels below the FPS text, which starts at the same
                // inner corner.
                overscanTextPosition.Y = this.game.GraphicsDevice.Viewport.Y + overscanPercentage * this.game.GraphicsDevice.Viewport.Height + 40;

                spriteBatch.Draw(pixelTexture, topRect, overscanColor);
                spriteBatch.Draw(pixelTexture, bottomRect, overscanColor);
                spriteBatch.Draw(pixelTexture, leftRect, overscanColor);
                spriteBatch.Draw(pixelTexture, rightRect, overscanColor);

                // Shows the share of each dimension inside the border: 0.05 gives (1 − 0.1) × 100
                // = 90%.
                spriteBatch.DrawString(defaultFont, "Screensize: " + String.Format("{0}", (1.0f - overscanPercentage * 2.0f) * 100.0f) + "%", overscanTextPosition, textColor);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
