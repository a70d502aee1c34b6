/*
 * Shows a static credits image over a cornflower-blue clear. When the controlling player newly
 * presses B, it plays a cancel sound and loads the background and main-menu screens. Input is only
 * read while the screen is active, and the base transition drives the fade on entry and exit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game2;

namespace MenuGameState
{
    class CreditsScreen : GameScreen
    {
        GamePadState oldcontrollerGamePadState;
        GamePadState controllerGamePadState;
        Texture2D background;
        PlayerIndex controllingPlayer;

        /// <summary>
        /// Constructor
        /// </summary>
        public CreditsScreen(PlayerIndex? controllingPlayer)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(1.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // The nullable index must hold a value; .Value throws on null.
            this.controllingPlayer = controllingPlayer.Value;
        }

        /// <summary>
        /// Load the credits Screen
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            background = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Credits");
        }

        /// <summary>
        /// Update the credits Screen
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Input is ignored while the screen is transitioning or covered.
            if (IsActive)
                ManageInput();
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draw the credits Screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            //Fade in the screen
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        private void ManageInput()
        {
            // Keeping the previous state makes B count only on the frame it goes down, not while
            // held. The first reading compares against a default state, where every button is up.
            oldcontrollerGamePadState = controllerGamePadState;
            controllerGamePadState = GamePad.GetState(controllingPlayer);

            if (oldcontrollerGamePadState.IsButtonUp(Buttons.B) && controllerGamePadState.IsButtonDown(Buttons.B))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
                // Passing null as the controlling player lets the loading screen accept any pad.
                LoadingScreen.Load(ScreenManager, false, null, new BackGroundScreen(), new MainMenuScreen(controllingPlayer));
            }

        }
    }
}
