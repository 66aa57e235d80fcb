/*
 * Base class for screens run by a ScreenManager. Each screen tracks a transition position that
 * runs from 1 (fully off) to 0 (fully on) and a state derived from it. Update records the focus
 * flag and runs the UpdateScreen hook. It then moves the transition toward off when the screen is
 * exiting or covered, and toward on otherwise. ExitScreen raises Exiting once and removes the
 * screen either immediately or after its off-transition finishes.
 */
using System;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public abstract class GameScreen
    {
        private bool drawGameLogo = true;
        private bool isPopup = false;
        private TimeSpan transitionOnTime = TimeSpan.Zero;
        private TimeSpan transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// Starts at 1 (fully off), so a new screen transitions on from nothing.
        /// </summary>
        private float transitionPosition = 1.0f;
        private ScreenState screenState = ScreenState.TransitionOn;
        private bool isExiting = false;
        private bool otherScreenHasFocus;
        private ScreenManager screenManager;

        public event EventHandler Exiting;

        protected GameScreen()
        {
        }

        public bool DrawGameLogo
        {
            get { return drawGameLogo; }
            protected set { drawGameLogo = value; }
        }

        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        public byte TransitionAlpha
        {
            // Maps position 0 to 255 and position 1 to 0. For example, 0.5 gives 255 - 127.5 =
            // 127.5, which the byte cast truncates to 127.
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
            protected internal set
            {
                // Exiting fires only on a false-to-true change. Setting true again, or setting
                // false, raises nothing.
                bool fireExiting = !isExiting && value;
                isExiting = value;
                if (fireExiting && Exiting != null)
                {
                    Exiting(this, EventArgs.Empty);
                }
            }
        }

        public bool IsActive
        {
            get
            {
                // True only while the screen is transitioning on or fully active and no other
                // screen holds focus. Covered, hidden or exiting screens are never active.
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

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            // The hook runs every frame before the transition logic, even while the screen is
            // covered or exiting.
            UpdateScreen(gameTime);

            if (IsExiting)
            {
                screenState = ScreenState.TransitionOff;

                // Once the off-transition reaches 1, UpdateTransition returns false and the screen
                // removes itself from the manager.
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen moves toward 1. It reports TransitionOff while moving and
                // Hidden once it has fully reached 1.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // An uncovered screen moves toward 0. It reports TransitionOn until it reaches 0,
                // then Active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    screenState = ScreenState.Active;
                }
            }
        }

        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            // A zero duration gives a full step of 1, so a single call reaches the end after
            // clamping. For example, 1 with direction -1 becomes 0 right away.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += transitionDelta * direction;

            // Returns false on reaching or passing either end and clamps the position into 0 to 1.
            // Returns true while the transition is still under way.
            if (transitionPosition <= 0 || transitionPosition >= 1)
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        public virtual void HandleInput()
        {
        }

        public virtual void UpdateScreen(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        public void ExitScreen()
        {
            IsExiting = true;

            // With no off-transition time, removal cannot wait for Update, so it happens here.
            // Otherwise Update removes the screen once the fade-out completes.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
        }
    }
}
