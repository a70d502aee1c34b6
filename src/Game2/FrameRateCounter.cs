/*
 * Counts the frames drawn and, once per second of game time, publishes that count as the frame
 * rate, which Draw prints at a fixed screen spot. Update and Draw must both run each frame for the
 * figure to be meaningful.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Game2
{
    /// <summary>
    /// A frame rate counter which draws to the screen.
    /// </summary>
    public class FrameRateCounter
    {
        #region Fields
        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;
        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of zeroing keeps the leftover time, so the
                // one-second windows do not drift.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        /// <summary>
        /// Draws the frame rate counter.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            frameCounter++;

            string fps = string.Format("fps: {0}", frameRate);

            // DrawString requires an already open SpriteBatch Begin/End pair, which the caller
            // must provide.
            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont, fps, new Vector2(100, 160), Color.White);
        }
        #endregion
    }
}
