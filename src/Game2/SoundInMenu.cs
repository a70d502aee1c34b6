/*
 * Enumerates the sound effects and ambiance played in the menus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace Game2
{
    enum SoundInMenu
    {
        Ambiance,
        SetSound,
        MainMenuSelect,
        select,
        change,
        cancel
    }
}
