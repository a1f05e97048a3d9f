/*
 * Screen base driven by a screen manager, with a transition position that runs from 1 (fully off)
 * to 0 (fully on). Each Update moves the position toward 0 when the screen is uncovered, or toward
 * 1 when it is covered or exiting, and sets the state to match. Once an exit transition reaches 1,
 * the screen asks its ScreenManager to remove it. ExitScreen removes the screen at once when the
 * off time is zero and otherwise flags it as exiting so the fade runs first.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    public abstract class GameScreen
    {
        bool isPopup = false;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;

        /// <summary>
        /// Starting at 1 makes a new screen fade in from fully off.
        /// </summary>
        float transitionPosition = 1;

        ScreenState screenState = ScreenState.TransitionOn;
        bool isExiting = false;
        bool shouldRemove = false;
        bool otherScreenHasFocus = false;

        ScreenManager screenManager;
        
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            set { transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            set { transitionOffTime = value; }
        }

        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        public byte TransitionAlpha
        {
            // Position 0 gives 255, 1 gives 0, and 0.5 gives 127 after the cast truncates 127.5.
            get { return (byte)(255 - TransitionPosition * 255); }
        }
                
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        public bool ShouldRemove
        {
            get { return shouldRemove; }
            set { shouldRemove = value; }
        }

        public bool IsActive
        {
            get
            {
                // Only the transitioning-on and active states count, and only while no other
                // screen has focus.
                return !otherScreenHasFocus && (screenState == Ikaroids.ScreenState.TransitionOn || screenState == Ikaroids.ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            // Assigned from within the assembly. Update and ExitScreen call RemoveScreen through
            // it, so it must be set before either runs.
            internal set { screenManager = value; }
        }

        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Stored for IsActive to read.
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                screenState = Ikaroids.ScreenState.TransitionOff;
                // UpdateTransition returns false once the position reaches 1, which is when
                // removal happens.
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // Kill when transition completed.
                    this.ScreenManager.RemoveScreen(this);
                }
            }
            else
            {
                // A covered screen fades toward 1 and ends Hidden; an uncovered one fades toward 0
                // and ends Active.
                if (coveredByOtherScreen)
                {
                    // Game is covered by another screen.
                    if (UpdateTransition(gameTime, transitionOffTime, 1))
                    {
                        // transition off
                        screenState = Ikaroids.ScreenState.TransitionOff;
                    }
                    else
                    {
                        // The screen is hidden
                        screenState = Ikaroids.ScreenState.Hidden;
                    }
                }
                else {
                    // Screen has focus.
                    if (UpdateTransition(gameTime, transitionOnTime, -1))
                    {
                        // Active
                        screenState = Ikaroids.ScreenState.TransitionOn;
                    }
                    else
                    {
                        // Active and has focus.
                        screenState = Ikaroids.ScreenState.Active;
                    }
                }
            }
        }

        /// <summary>
        /// Helper for updating screen transitions.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // Move by 1 per requested complete transition times
            float transitionDelta;

            // A zero duration makes the step 1, so one call carries the position straight to its
            // end. Otherwise a 16.7 ms frame over a 500 ms transition moves it by about 0.033, so
            // the transition takes roughly 30 frames.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            // Update the transition position.
            transitionPosition += transitionDelta * direction;

            // Update completed?
            if ((transitionPosition <= 0) || (transitionPosition >= 1))
            {
                // Clamping keeps the position in 0..1 after an overshoot, e.g. 1.02 becomes 1.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            // Still busy transitioning
            return true;
        }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }
        
        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                // If the screen has a zero transition time, remove it immediately.
                this.ScreenManager.RemoveScreen(this);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                isExiting = true;
            }
        }
    }
}
