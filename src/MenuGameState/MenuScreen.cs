/*
 * Base for list menus: it holds MenuEntry items filled by subclasses and the index of the selected
 * one. Up and down input move that index and wrap at both ends, select goes to the chosen entry
 * and cancel leads to ExitScreen. Update and Draw tell each entry whether it is selected, which is
 * only true while the screen IsActive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MenuGameState
{
    abstract class MenuScreen : GameScreen
    {
        #region Fields
        IList<MenuEntry> menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;
        string menuTitle;
        #endregion

        #region Properties
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
       
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            // Half a second each way drives GameScreen's transition, about 30 frames at 60 frames
            // per second.
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                Game2.SoundManagerMenu.Instance.PlaySound(Game2.SoundInMenu.change);
                selectedEntry--;

                // Wraps to the last entry: with three entries, up from 0 goes to 2.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                Game2.SoundManagerMenu.Instance.PlaySound(Game2.SoundInMenu.change);
                selectedEntry++;

                // Wraps to the first entry: with three entries, down from 2 goes to 0.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            // Accept the menu entry?
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Select is checked first, so when select and cancel arrive in the same frame only
                // select is handled.
                OnSelectEntry(selectedEntry, playerIndex);
            }
            // Cancel the menu?
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Hands the choice to the entry itself; subclasses can override this to act on the
            // index instead.
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Event-handler form of OnCancel, so it can be attached to any event that passes
        /// PlayerIndexEventArgs.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // No entry shows as selected while another screen has focus or this one is
                // transitioning off or hidden.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // One default batch covers all entries, and each MenuEntry.Draw call runs inside it.
            spriteBatch.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }

            spriteBatch.End();
        }
        #endregion
    }
}
