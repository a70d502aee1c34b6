#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace MenuGameState
{
    /// <summary>
    /// Keeps the current and previous gamepad state for each of the four players so edge presses
    /// can be detected.
    /// </summary>
    public class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates;
        public readonly GamePadState[] LastGamePadStates;

        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization

        public InputState()
        {
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Public Methods

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // State is only refreshed for devices that report as a standard gamepad; others,
                // and an unplugged pad, read as no pad.
                GamePadCapabilities capabilities = GamePad.GetCapabilities((PlayerIndex)i);
                if (capabilities.GamePadType == GamePadType.GamePad)
                {
                    // The previous state must be saved before reading the new one, or every press
                    // would be seen as held.
                    LastGamePadStates[i] = CurrentGamePadStates[i];
                    CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                }
                else
                    LastGamePadStates[i] = CurrentGamePadStates[i] = new GamePadState();

                if (CurrentGamePadStates[i].IsConnected)
                {
                    // The flag is never cleared here, so it records that a pad was connected at
                    // some point.
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// Checks for a "menu select" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a button press
        /// is detected, the output playerIndex reports which player issued it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                     out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                // PlayerIndex One to Four map to array slots 0 to 3.
                int i = (int)playerIndex;

                // True only on the frame the button goes down; holding it does not repeat.
                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                        LastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Helper for checking if a player has selected a menu entry.
        /// </summary>
        /// <param name="controllingPlayer">
        /// The player to query for input, or null to accept input from any player.
        /// </param>
        /// <param name="playerIndex">
        /// Outputs the player who pressed the button.
        /// </param>
        /// <returns>True if the player has selected this menu entry; false otherwise.</returns>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Helper for checking if a player has cancelled the menu.
        /// </summary>
        /// <param name="controllingPlayer">
        /// The player to query for input, or null to accept input from any player.
        /// </param>
        /// <param name="playerIndex">
        /// Outputs the player who pressed the button.
        /// </param>
        /// <returns>True if a menu cancel button was pressed; false otherwise.</returns>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Back counts as cancel as well as B.
            return (IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Checks for a "menu up" input action.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // The thumbstick direction counts as a press only on the frame it crosses the
            // threshold, so a held stick moves once.
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }
        
        /// <summary>
        /// Checks for a "menu left" input action.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu right" input action.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu down" input action.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }


        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Back opens the pause screen here as well as Start, so the same press can also be
            // read as a menu cancel.
            return IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsStart(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsPauseMenuCancel(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
                   
        }

        public bool IsPauseMenuResume(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);

        }
        #endregion

    }
}
