/*
 * Special that is spent and then recharged. Activate works only when the special is ready, and
 * Update refills a timer, reports progress in reloadPercent and flags the shared player info once
 * the special is ready again.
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
    class HealingSpecial : Special
    {

        public HealingSpecial(int reloadDelay, int duration, int id)
            : base(reloadDelay, duration, id)
        {
            // Starting at reloadDelay puts reloadPercent at 1 from the first recharge update.
            timer = reloadDelay;
        }

        public override void Activate()
        {
            if (isReady)
            {
                isReady = false;
                active = true;
            }
        }

        public override void Update(GameTime gameTime, Vector2 position, int side, Vector2 direction)
        {
            if (!isReady)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                reloadPercent = timer / reloadDelay;
                if (reloadPercent >= 1)
                {
                    reloadPercent = 1;
                }


                // Readiness needs the timer strictly above reloadDelay, while the percent is
                // already clamped to 1 at equality.
                if (timer > reloadDelay)
                {
                    isReady = true;
                    GameInfo.Instance.playerInfo[playerId].specialReady = true;
                }
            }
        }
    }
}
