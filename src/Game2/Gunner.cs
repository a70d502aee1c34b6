using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Gunner : Player
    {
        // *************************************************************************************************
        public Gunner(Level level, Vector2 position, int id) 
            : base(level, position, PlayerType.GUNNER, id)
        {
            // Set weapon
            int rateOfFireDown = GameInfo.Instance.playerInfo[id].firePower;
            // Integer product divided by 10.0f, so a firePower of 5 adds 1.0 to the damage and
            // 3 adds 0.6.
            float damageUp = GameInfo.Instance.playerInfo[id].firePower * 2 / 10.0f;
            float speedUp = GameInfo.Instance.playerInfo[id].firePower/6.0f;
            // Each firePower point lowers the 150 argument by one and raises the 18 and 4.5
            // arguments through speedUp and damageUp.
            weapon = new AssaultRifle(30, 150-rateOfFireDown, 15, 18 + speedUp, 4.5f + damageUp, 1300, 2000, id);

            // Set Specials
            int cdown = GameInfo.Instance.playerInfo[id].specialPower * 700;
            // Each specialPower point cuts 700 from the 35000 cooldown; 50 points would bring it
            // to zero.
            special = new Grenade(35000-cdown, 0, id);
            (special as Grenade).weapon = weapon;
            (special as Grenade).Initialize();
        }
    }
}
