/*
 * Builds the defender, turning the player's firePower and specialPower stats from the shared
 * player info into a shotgun and a shield.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game2
{
    class Defender : Player
    {
        public Defender(Level level, Vector2 position, int id)
            : base(level, position, PlayerType.DEFENDER, id)
        {
            // The cast comes before the division so fractions are kept: firePower 20 gives 1.0
            // here, 6 + 20/8 = 8 rounds by integer division, and about 3.33 added to the 16.
            float firepower = (float)GameInfo.Instance.playerInfo[id].firePower * 2 / 40;
            int nbOfAmmo = 6 + GameInfo.Instance.playerInfo[id].firePower / 8;
            float bulletSpeed = ((float)GameInfo.Instance.playerInfo[id].firePower) / 6;
            weapon = new Shotgun(5, 500, 4, 16 + bulletSpeed, 2 + firepower, 2000, 2500, nbOfAmmo, id);

            // Each specialPower point takes 700 from 45000 and adds 250 to 8000, so 10 points give
            // 38000 and 10500.
            int specialPowerBonus = GameInfo.Instance.playerInfo[id].specialPower * 700;
            int specialTimeBonus = GameInfo.Instance.playerInfo[id].specialPower * 250;
            int specialResistanceBonus = GameInfo.Instance.playerInfo[id].specialPower / 4;
            special = new Shield(80, 10 + specialResistanceBonus, 45000 - specialPowerBonus, 8000 + specialTimeBonus, id);
        }
    }
}
