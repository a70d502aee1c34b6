/*
 * Draws a full-screen menu background image that fades in and out over one second each way. The
 * texture is loaded through a ContentManager the screen creates on first load and unloads with the
 * screen.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MenuGameState
{
    class BackGroundScreen2 : GameScreen
    {
        #region Variables
        ContentManager content;

        Texture2D backgroundTexture;
        #endregion

        #region Constructor and Initialization
        public BackGroundScreen2()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        public override void LoadContent()
        {
            // The manager is created only once, so later LoadContent calls reuse it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("Menu/BackgroundStart"); 
        }

        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion


        /// <summary>
        /// Updates the background menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {

            // false is passed for coveredByOtherScreen, so the base update treats this screen as
            // uncovered even when another screen lies on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            spriteBatch.Begin();

            // TransitionAlpha is used for all three colour channels, so the image darkens toward
            // black instead of turning transparent: 255 shows it as is and 0 draws it black.
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            spriteBatch.End();
        }
    }
}
