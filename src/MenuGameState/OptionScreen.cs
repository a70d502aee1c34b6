/*
 * Shows an options menu where one gamepad player picks either sound or music volume and steps it
 * in tenths between 0 and 1. Each Update, while the screen is active, ManageInput compares this
 * frame's pad state with the last one so that only fresh presses count. A press moves the
 * selection, changes the volumes stored on GameInfo.Instance, or, with B, hands control back to
 * the main menu. Draw reads the same selection and volumes to highlight one line and print both
 * values. LoadContent must run before Draw, because Draw uses the two textures it loads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game2;

namespace MenuGameState
{
    /// <summary>
    /// This screen implements all the logic of the options menu
    /// </summary>
    internal class OptionScreen : GameScreen
    {
        #region Fields

        // Managing controller inputs
        GamePadState controllerGamePadState, oldcontrollerGamePadState;
        /// <summary>
        /// Pad whose input is read; it is also passed on to the main menu when leaving.
        /// </summary>
        PlayerIndex controllingPlayer;

        // Content that will be loaded
        Texture2D background;
        /// <summary>
        /// Texture for the back button, drawn at a fixed pixel position.
        /// </summary>
        Texture2D back;
        /// <summary>
        /// Selected entry: 0 is sound volume, 1 is music volume; ManageInput keeps it in that range
        /// by wrapping.
        /// </summary>
        int choice;
        /// <summary>
        /// Prefix printed before the sound volume figure in Draw.
        /// </summary>
        string soundVolumeLabel = "Sound volume: ";
        string musicVolumeLabel = "Music volume: ";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public OptionScreen(PlayerIndex? controllingPlayer)
        {
            // Time of transistion
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // Reading Value throws InvalidOperationException when no player is given, so callers
            // must pass a concrete PlayerIndex.
            this.controllingPlayer = controllingPlayer.Value;
        }
        #endregion

        #region Load Content

        /// <summary>
        /// Load the background and the back button
        /// </summary>
        public override void LoadContent()
        {
            // The background image
            background =

                MenuInfo.Instance.menuContent.Load<Texture2D>(@"Menu/Background2");
            back = MenuInfo.Instance.menuContent.Load<Texture2D>(@"Menu/back");

            // Runs after both textures are assigned.
            base.LoadContent();
        }

        #endregion

        #region Update

        /// <summary>
        /// Update the GameScreen
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // manage input, only while this screen is on top and not leaving
            if (IsActive)
                ManageInput();

            // Runs every frame, whether or not input was handled above.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #endregion

        #region Manage Input

        private void ManageInput()
        {
            // Shifting the current state into the old one before polling keeps each comparison
            // between consecutive frames. On the first call the old state is the default
            // GamePadState.
            oldcontrollerGamePadState = controllerGamePadState;
            controllerGamePadState = GamePad.GetState(controllingPlayer);


            // A branch fires only when the button was up last frame and is down now, so holding a
            // button acts once. Because the branches form an else-if chain, at most one action
            // happens per frame, even if the D-pad and thumbstick are pressed together.
            if ((oldcontrollerGamePadState.IsButtonUp(Buttons.DPadDown) &&
                controllerGamePadState.IsButtonDown(Buttons.DPadDown)))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                // Wraps past the last entry: from 1, choice becomes 2 and is reset to 0.
                choice++;
                if (choice > 1)
                {
                    choice = 0;
                }
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.DPadUp) &&
                controllerGamePadState.IsButtonDown(Buttons.DPadUp)))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                // Wraps the other way: from 0, choice becomes -1 and is reset to 1.
                choice--;
                if (choice < 0)
                {
                    choice = 1;
                }
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickDown) &&
                controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickDown)))
            {
                // Thumbstick down repeats the D-pad down behaviour.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                choice++;
                if (choice > 1)
                {
                    choice = 0;
                }
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickUp) &&
                controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickUp)))
            {
                // Thumbstick up repeats the D-pad up behaviour.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                choice--;
                if (choice < 0)
                {
                    choice = 1;
                }
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.B) &&
               controllerGamePadState.IsButtonDown(Buttons.B)))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
                // Leaves the options through LoadingScreen.Load, handing it a new BackGroundScreen
                // and a MainMenuScreen for the same controlling player.
                LoadingScreen.Load(ScreenManager, false, null,
                                   new BackGroundScreen(), new MainMenuScreen(controllingPlayer));
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.DPadLeft) &&
               controllerGamePadState.IsButtonDown(Buttons.DPadLeft)))
            {
                // The greater-than-zero guard stops the volume at 0. Pressing left at 0 does
                // nothing and plays no sound.
                if (choice == 0 && GameInfo.Instance.soundVolume > 0)
                {
                    GameInfo.Instance.soundVolume -= 0.1f;
                    VerifyVolume();
                    // Rounding to one decimal removes float drift from repeated 0.1f steps. For
                    // example, 0.1 minus 0.1 lands on exactly 0, so the next press fails the guard
                    // instead of going below zero.
                    GameInfo.Instance.soundVolume = (float)Math.Round(GameInfo.Instance.soundVolume, 1);
                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.SetSound);
                }
                else if (choice == 1 && GameInfo.Instance.musicVolume > 0)
                {
                    // Music has no feedback sound; SetMusic is called so the music manager can
                    // pick up the new value.
                    GameInfo.Instance.musicVolume -= 0.1f;
                    VerifyVolume();
                    SoundManagerMenu.Instance.SetMusic();
                    GameInfo.Instance.musicVolume = (float)Math.Round(GameInfo.Instance.musicVolume, 1);
                }
            }
            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.DPadRight) &&
               controllerGamePadState.IsButtonDown(Buttons.DPadRight)))
            {
                // The less-than-one guard stops the volume at 1. From 0.9, one press gives 1.0
                // after rounding, and further presses are ignored.
                if (choice == 0 && GameInfo.Instance.soundVolume < 1)
                {
                    GameInfo.Instance.soundVolume += 0.1f;
                    VerifyVolume();
                    GameInfo.Instance.soundVolume = (float)Math.Round(GameInfo.Instance.soundVolume, 1);
                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.SetSound);
                }
                else if (choice == 1 && GameInfo.Instance.musicVolume < 1)
                {
                    GameInfo.Instance.musicVolume += 0.1f;
                    VerifyVolume();
                    SoundManagerMenu.Instance.SetMusic();
                    GameInfo.Instance.musicVolume = (float)Math.Round(GameInfo.Instance.musicVolume, 1);
                }
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickLeft) &&
               controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft)))
            {
                // Thumbstick left mirrors the D-pad left branch, with the same guards and
                // rounding.
                if (choice == 0 && GameInfo.Instance.soundVolume > 0)
                {
                    GameInfo.Instance.soundVolume -= 0.1f;
                    VerifyVolume();
                    GameInfo.Instance.soundVolume = (float)Math.Round(GameInfo.Instance.soundVolume, 1);
                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.SetSound);
                }
                else if (choice == 1 && GameInfo.Instance.musicVolume > 0)
                {
                    GameInfo.Instance.musicVolume -= 0.1f;
                    VerifyVolume();
                    SoundManagerMenu.Instance.SetMusic();
                    GameInfo.Instance.musicVolume = (float)Math.Round(GameInfo.Instance.musicVolume, 1);
                }
            }

            else if ((oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickRight) &&
               controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickRight)))
            {
                // Thumbstick right mirrors the D-pad right branch.
                if (choice == 0 && GameInfo.Instance.soundVolume < 1)
                {
                    GameInfo.Instance.soundVolume += 0.1f;
                    VerifyVolume();
                    GameInfo.Instance.soundVolume = (float)Math.Round(GameInfo.Instance.soundVolume, 1);
                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.SetSound);
                }
                else if (choice == 1 && GameInfo.Instance.musicVolume < 1)
                {
                    GameInfo.Instance.musicVolume += 0.1f;
                    VerifyVolume();
                    SoundManagerMenu.Instance.SetMusic();
                    GameInfo.Instance.musicVolume = (float)Math.Round(GameInfo.Instance.musicVolume, 1);
                }
            }
        }

        /// <summary>
        /// Called after every volume step and before the rounding. It sets either volume to 0.9
        /// only when that volume is 9 or more.
        /// </summary>
        private void VerifyVolume()
        {
            if (GameInfo.Instance.soundVolume >= 9) GameInfo.Instance.soundVolume = 0.9f;
            if (GameInfo.Instance.musicVolume >= 9) GameInfo.Instance.musicVolume = 0.9f;
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draw the screen with its current settings
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // clear the back buffer
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            // Draw the menu content (background and back button)
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();
            // The background is drawn first so the button and text appear on top of it.
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(back, new Vector2(1000, 600), Color.White);

            // Draw the volume entries, the selected one highlighted
            if (choice == 0)
            {
                // The selected line is drawn in Silver and the other in DimGray. Volumes are
                // multiplied by ten, so the 0–1 value is printed on a 0–10 scale.
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, soundVolumeLabel + (GameInfo.Instance.soundVolume * 10), new Vector2(350, 300), Color.Silver);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, musicVolumeLabel + (GameInfo.Instance.musicVolume * 10), new Vector2(350, 350), Color.DimGray);
            }
            else if (choice == 1)
            {
                // Same two lines with the colours swapped for the music selection. Since choice is
                // only ever 0 or 1, one of the two branches always runs.
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, soundVolumeLabel + (GameInfo.Instance.soundVolume * 10), new Vector2(350, 300), Color.DimGray);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, musicVolumeLabel + (GameInfo.Instance.musicVolume * 10), new Vector2(350, 350), Color.Silver);
            }

            // End must follow the Begin above before any other SpriteBatch Begin can run.
            GameInfo.Instance.ScreenManager.SpriteBatch.End();


            // The fade is applied only while the screen is in transition; it is skipped once
            // TransitionPosition reaches 0.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        #endregion
    }
}
