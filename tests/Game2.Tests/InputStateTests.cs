/*
 * Checks that InputState reports a menu select only on the frame the A button goes from up to
 * down. It does this by writing last and current pad states straight into its arrays.
 */
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    public class InputStateTests
    {
        static GamePadState Pad(params Buttons[] buttons)
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        [Fact]
        public void A_button_counts_as_pressed_only_on_the_frame_it_goes_down()
        {
            InputState input = new InputState();
            PlayerIndex who;

            // Slot 1 is pad two, which was up last frame and is down now; with no controlling
            // player, any pad can select.
            input.LastGamePadStates[1] = Pad();
            input.CurrentGamePadStates[1] = Pad(Buttons.A);
            Assert.True(input.IsMenuSelect(null, out who));
            Assert.Equal(PlayerIndex.Two, who);
            // Only the controlling pad counts when one is given.
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out who));

            input.LastGamePadStates[1] = Pad(Buttons.A);
            Assert.False(input.IsMenuSelect(null, out who));
        }
    }
}
