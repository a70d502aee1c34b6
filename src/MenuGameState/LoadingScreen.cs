using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MenuGameState
{
    /// <summary>
    /// Goes between two sets of screens: every screen that is up transitions off, and once they
    /// are all gone the new screens are added. A slow load shows a loading text meanwhile.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        bool loadingIsSlow;
        bool otherScreensAreGone;
        GameScreen[] screensToLoad;

        private LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Takes off every screen that is up, then adds screensToLoad, in order, for the
        /// controlling player.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer,
            params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            screenManager.AddScreen(new LoadingScreen(loadingIsSlow, screensToLoad), controllingPlayer);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                }

                // A long load must not count as one huge frame for the new screens.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // The new screens are added only after a frame in which this screen was drawn alone,
            // so the loading text is on screen while they load.
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
                otherScreensAreGone = true;

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.LoadingFont;
                const string message = "Loading...";

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - textSize) / 2;
                Color color = new Color(255, 255, 255, (int)TransitionAlpha);

                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }
    }
}
