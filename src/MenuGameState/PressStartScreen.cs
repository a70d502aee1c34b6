/*
 * The title screen that waits for a start input. Creating it adds a background screen and one menu
 * entry with no text, and starts the menu ambiance. Selecting that entry, or pressing Start on any
 * gamepad, plays a sound and loads the main menu for the player who did it. Cancelling unloads
 * menu content and exits the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game2;

namespace MenuGameState
{
    class PressStartScreen : MenuScreen
    {

        public PressStartScreen()
            : base("")
        {
            // Uses GameInfo's screen manager, so that manager must be set before this screen is
            // created.
            GameInfo.Instance.ScreenManager.AddScreen(new BackGroundScreen2(), null);
            MenuEntry pressStartMenuEntry = new MenuEntry("", Vector2.Zero);
            pressStartMenuEntry.Selected += PressStartMenuEntrySelected;
           
            MenuEntries.Add(pressStartMenuEntry);
            // Start the music
            SoundManagerMenu.Instance.Initialize();

            SoundManagerMenu.Instance.PlaySound(SoundInMenu.Ambiance);
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        void PressStartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
            // The main menu is given the index of the pad that started the game.
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                               new MainMenuScreen(e.PlayerIndex));
        }
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
            MenuInfo.Instance.menuContent.Unload();
            ScreenManager.Game.Exit();
           
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                // Reads each button's current state, so every pad whose Start button is down
                // triggers the selection with its own index.
                if (input.CurrentGamePadStates[i].Buttons.Start == ButtonState.Pressed)
                {
                    PressStartMenuEntrySelected(this, new PlayerIndexEventArgs((PlayerIndex)i));
                }
            }
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                   bool coveredByOtherScreen)
        {
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
