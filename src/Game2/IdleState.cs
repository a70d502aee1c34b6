/*
 * Declares a State subtype that adds no members of its own.
 */
using Microsoft.Xna.Framework;

namespace Game2
{
    class IdleState : State
    {
    }
}
