/*
 * Checks the game's start-up: the title screens shown first and the menu fonts loaded, then that
 * Start on one pad opens the main menu for that pad. Both tests take the one GameFixture shared by
 * the "Game" collection, so they run one after another against the same game.
 */
using System.Linq;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void The_game_opens_on_the_title_screen_with_the_menu_content_loaded()
        {
            Assert.IsType<BackGroundScreen2>(game.FirstScreens[0]);
            Assert.IsType<PressStartScreen>(game.FirstScreens.Last());
            Assert.NotNull(game.Screens.MenuFont);
            Assert.NotNull(game.Screens.LoadingFont);
        }

        [Fact]
        public void Start_on_the_stand_in_pad_opens_the_main_menu_for_that_pad()
        {
            game.Show(null, new BackGroundScreen2(), new PressStartScreen());
            Assert.True(GamePad.GetState(PlayerIndex.Three).IsConnected);

            // The pad is given as index 2, which the assertion below expects to come out as
            // PlayerIndex.Three.
            game.Press(Buttons.Start, 2);
            game.Until(() => game.Top is MainMenuScreen);
            Assert.Equal(PlayerIndex.Three, game.Top.ControllingPlayer);
        }
    }
}
