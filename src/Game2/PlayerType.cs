/*
 * Names the four character classes a player can use.
 */
namespace Game2
{
    public enum PlayerType
    {
        GUNNER,
        SNIPER,
        MEDIC,
        DEFENDER
    }
}
