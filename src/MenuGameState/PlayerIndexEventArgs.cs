/*
 * Event data naming which controller, as a PlayerIndex, raised an event; the value is set once in
 * the constructor and can only be read afterwards.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MenuGameState
{
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;
        public PlayerIndex PlayerIndex
        {
            get
            {
                return playerIndex;
            }
        }

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
    }
}
