using System;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// Each job of the menus and screens, driven through the stand-in pads and the screens as
    /// Game1 joins them.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void B_or_Back_on_the_title_screen_quits_the_game()
        {
            game.Show(null, new PressStartScreen());
            Assert.True(Quits(() => game.Press(Buttons.B, 1)));

            game.Show(null, new PressStartScreen());
            Assert.True(Quits(() => game.Press(Buttons.Back, 3)));
            RestartMenuSound();
        }

        /// <summary>
        /// Under RunOneFrame, Game.Exit raises Exiting and the game goes on running.
        /// </summary>
        bool Quits(Action act)
        {
            bool quit = false;
            EventHandler<EventArgs> exiting = (sender, e) => quit = true;
            game.Game.Exiting += exiting;
            try
            {
                act();
                game.Frames(2);
            }
            finally
            {
                game.Game.Exiting -= exiting;
            }
            return quit;
        }

        /// <summary>
        /// Quitting unloaded the menu content, the menu sounds with it; the title screen loads
        /// them again as at start.
        /// </summary>
        void RestartMenuSound()
        {
            game.Show(null, new PressStartScreen());
        }
    }
}
