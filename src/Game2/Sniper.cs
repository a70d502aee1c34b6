using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// A sniper fires one strong bullet per trigger press; its laser sight special aims the rifle
    /// and makes its shots hit harder.
    /// </summary>
    class Sniper : Player
    {
        /// <summary>
        /// Stats scale with the player's upgrades. Example: firePower 10 gives 30 damage and a
        /// reload of 2100 ms; specialPower 10 gives a laser of 60 damage every 33000 ms.
        /// </summary>
        public Sniper(Level level, Vector2 position, int id)
            : base(level, position, PlayerType.SNIPER, id)
        {
            int firePower = GameInfo.Instance.playerInfo[id].firePower;
            weapon = new SniperRifle(5, 500, 40, 30, 20 + firePower, 2500 - firePower * 40, 1500, id);

            int specialPower = GameInfo.Instance.playerInfo[id].specialPower;
            special = new LaserSight(40000 - specialPower * 700, 6000 + specialPower * 250, id, 40 + specialPower * 2);
        }
    }
}
