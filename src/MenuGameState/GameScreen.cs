/*
 * Base for screens run by a ScreenManager, tracking a transition that fades a screen on or off.
 * transitionPosition runs from 0 (fully on) to 1 (fully off), and Update moves it each frame
 * depending on whether the screen is exiting, covered by another screen or uncovered, setting
 * screenState to match. An exiting screen asks the ScreenManager to remove it once its off
 * transition finishes, and ExitScreen either starts that process or removes the screen at once
 * when there is no off time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
namespace MenuGameState
{
    public abstract class GameScreen
    {
        #region Properties
        public Microsoft.Xna.Framework.Content.ContentManager menuContent;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// Starts at 1, fully off, so a new screen fades in through TransitionOn.
        /// </summary>
        float transitionPosition = 1;
        bool isPopup = false;
        ScreenState screenState = ScreenState.TransitionOn;
        bool isExiting = false;
        bool otherScreenHasFocus = false;
        private ScreenManager screenManager;
        PlayerIndex? controllingPlayer;

        public bool IsPopup
        {
            get { return isPopup; }
            set { isPopup = value; }
        }

        public TimeSpan TransitionOnTime
        {
            get { return this.transitionOnTime; }
            protected set { this.transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return this.transitionOffTime; }
            protected set { this.transitionOffTime = value; }
        }

        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        public byte TransitionAlpha
        {
            // Position 0 gives 255 (opaque) and 1 gives 0; 0.5 gives 127 because the cast
            // truncates 127.5.
            get { return (byte)(255 - TransitionPosition * 255); }

        }

        public ScreenState ScreenState
        {
            get { return screenState; }
            set { screenState = value; }
        }

        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }


        public bool IsActive
        {
            get
            {
                // A screen still transitioning on counts as active; one transitioning off or
                // hidden does not, and none does while another screen has focus.
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        #endregion

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Stored each frame so that IsActive reflects the current focus.
            this.otherScreenHasFocus = otherScreenHasFocus;
            if (this.isExiting)
            {
                this.screenState = ScreenState.TransitionOff;
                if (!this.UpdateTransition(gameTime, this.transitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    this.ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // Covered screens slide toward 1 and end Hidden; they stay in the manager.
                if (this.UpdateTransition(gameTime, this.transitionOffTime, 1))
                {
                    // Still busy transitioning.
                    this.screenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    this.screenState = ScreenState.Hidden;
                }
            }
            else
            {
                if (this.UpdateTransition(gameTime, this.transitionOnTime, -1))
                {
                    // Still busy transitioning.
                    this.screenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    this.screenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Moves transitionPosition by this frame's share of the transition time, returning true
        /// while still moving and false once it reaches 0 or 1.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime,
                                      TimeSpan time,
                                      int direction)
        {
            float transitionDelta;
            // A zero time jumps the whole way in one frame; otherwise a 500 ms transition at 16.7
            // ms frames moves about 0.033 per frame and finishes in about 30 frames.
            if (time == TimeSpan.Zero)
                transitionDelta = 1f;
            else transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            this.transitionPosition += transitionDelta * direction;

            if ((direction < 0 && this.transitionPosition <= 0) || (direction > 0 && this.transitionPosition >= 1))
            {
                // Clamping trims any overshoot, so TransitionAlpha stays within 0 to 255.
                this.transitionPosition = MathHelper.Clamp(this.transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        public virtual void HandleInput(InputState input)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {

        }

        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public void ExitScreen()
        {
            if (this.transitionOffTime == TimeSpan.Zero)
            {
                // If the screen has a zero transition time, remove it immediately.
                this.ScreenManager.RemoveScreen(this);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                this.isExiting = true;
            }
        }
    }
}
