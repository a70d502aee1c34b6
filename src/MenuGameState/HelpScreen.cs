/*
 * Menu screen that shows five help pages to the controlling player's gamepad: one controls page
 * and one page for each of four classes. Update reads input only while the screen is active.
 * ManageInput compares the previous and current pad states so each button counts once per press;
 * it moves the page index within 0 to 4, or leaves for the main menu on B. Draw picks the page
 * content from that index and fades the back buffer during transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game2;

namespace MenuGameState
{
    class HelpScreen : GameScreen
    {
        /// <summary>
        /// Current and previous pad states of the controlling player, kept across updates to detect
        /// presses.
        /// </summary>
        GamePadState controllerGamePadState;
        GamePadState oldcontrollerGamePadState;
        PlayerIndex controllingPlayer;
        Texture2D background;
        Texture2D back;
        Texture2D controls;
        Texture2D gunnerTex;
        Texture2D defenderTex;
        Texture2D sniperTex;
        Texture2D medicTex;
        Texture2D leftArrow;
        Texture2D rightArrow;

        /// <summary>
        /// Page index: 0 is controls, and 1 to 4 are Gunner, Defender, Sniper and Medic.
        /// ManageInput clamps it to that range.
        /// </summary>
        int screen;

        public HelpScreen(PlayerIndex? controllingPlayer)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // .Value on the nullable argument means constructing the screen with null throws
            // InvalidOperationException.
            this.controllingPlayer = controllingPlayer.Value;
        }
        public override void LoadContent()
        {
            background = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Background2");
            back = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/back");
            controls = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/controls");
            gunnerTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Gunner");
            defenderTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Defender");
            sniperTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Sniper");
            medicTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Medic");
            leftArrow = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/leftArrow");
            rightArrow = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/rightArrow");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Input is read before the base update, so a B press can queue the main menu load on
            // this same frame. It is read only while this screen is on top and not leaving.
            if (IsActive)
                ManageInput();
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        void ManageInput()
        {
            // On the first call the previous state is the default value, which has no button down,
            // so a button held when the screen opens counts as a fresh press.
            oldcontrollerGamePadState = controllerGamePadState;
            controllerGamePadState = GamePad.GetState(controllingPlayer);

            // A press means up on the last update and down now, so holding a button does not
            // repeat it.
            if (oldcontrollerGamePadState.IsButtonUp(Buttons.B) &&
                controllerGamePadState.IsButtonDown(Buttons.B))
            {
                // Loads the main menu for the same controlling player through the loading screen.
                // The return skips any page change on this update.
                LoadingScreen.Load(this.ScreenManager, false, null, new MainMenuScreen(controllingPlayer));
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
                return;
            }
            // The four checks form one else-if chain, so at most one page step happens per update,
            // and D-pad left wins when several are pressed together.
            if (oldcontrollerGamePadState.IsButtonUp(Buttons.DPadLeft) &&
                controllerGamePadState.IsButtonDown(Buttons.DPadLeft))
            {
                // The change sound plays even when the page is already at an end and the clamp
                // leaves it unchanged.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                screen -= 1;
                if (screen < 0)
                {
                    screen = 0;
                }
            }
            else if (oldcontrollerGamePadState.IsButtonUp(Buttons.DPadRight) &&
               controllerGamePadState.IsButtonDown(Buttons.DPadRight))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                screen += 1;
                // The upper clamp keeps the index at 4, the Medic page and the last one Draw
                // handles.
                if (screen > 4)
                {
                    screen = 4;
                }
            }
            else if (oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickLeft) &&
                controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
            {
                // Stick directions act as digital buttons here and repeat the D-pad steps with the
                // same clamping.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                screen -= 1;
                if (screen < 0)
                {
                    screen = 0;
                }
            }
            else if (oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickRight) &&
               controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                screen += 1;
                if (screen > 4)
                {
                    screen = 4;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);
            // Uses the shared SpriteBatch with default begin settings and no camera transform.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            // The back prompt is drawn on every page.
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(back, new Vector2(90, 600), Color.White);
            if (screen == 0)
            {
                // The right arrow appears on pages 0 to 3 and the left arrow on pages 1 to 4, so
                // each one shows only where another page exists.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(rightArrow, new Vector2(1090, 500), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(controls, new Vector2(100, 100), Color.White);
            }
            else if (screen == 1)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(rightArrow, new Vector2(1090, 500), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(leftArrow, new Vector2(90, 500), Color.White);
                // Class pages share one layout: a portrait at its own offset, the name in
                // MenuFont4 silver at (100, 80), and the description in MenuFont5 dark gray at
                // (100, 130) with explicit line breaks.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunnerTex, new Vector2(0, 0), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, "Gunner \n", new Vector2(100, 80), Color.Silver);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont5, "Weapon: Assault rifle \nSpecial: Grenade Launcher\nPress the special button to launch the grenade\nand press the button again to make it explode.", new Vector2(100,130), Color.DarkGray);
            }
            else if (screen == 2)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(rightArrow, new Vector2(1090, 500), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(leftArrow, new Vector2(90, 500), Color.White);
                // A negative X places part of the portrait beyond the left edge.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defenderTex, new Vector2(-200, 50), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, "Defender \n", new Vector2(100, 80), Color.Silver);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont5, "Weapon: Shotgun \nSpecial: shield\nThe shield stops any kind of bullets and \ncan be moved by aiming with the joysticks.", new Vector2(100, 130), Color.DarkGray);
            }
            else if (screen == 3)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(rightArrow, new Vector2(1090, 500), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(leftArrow, new Vector2(90, 500), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniperTex, new Vector2(170, 50), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, "Sniper \n", new Vector2(100, 80), Color.Silver);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont5, "Weapon: Sniper rifle \nSpecial: Laser\nThe laser helps the sniper\nto aim perfectly at a target\nand the firepower of the\nrifle is also improved.", new Vector2(100, 130), Color.DarkGray);
            }
            else if (screen == 4)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(leftArrow, new Vector2(90, 500), Color.White);
                // The Medic portrait starts at X 600, away from the text column at X 100.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medicTex, new Vector2(600, 0), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, "Medic \n", new Vector2(100, 80), Color.Silver);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont5, "Weapon: Submachine gun \nSpecial: Healing gun\nPress the Special button to\nswitch between the healing\ngun and the Submachine gun.\nThe medic can heal himself\nif the player is not aiming\nwith the joystick and heal\nothers by aiming at them.", new Vector2(100, 130), Color.DarkGray);
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            // The fade is drawn only while a transition is in progress, after the page so that it
            // covers it.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }
    }
}
