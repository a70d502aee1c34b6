/*
 * A barrel explosive: its Init loads the sprite that the base constructor needs, and its Explode
 * plays a sound before the base explosion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class Barrel : Explosive
    {
        /// <summary>
        /// Passes an explosion scale of 6 and a visual scale of 2 to the base.
        /// </summary>
        public Barrel(int x, int y)
            : base(x, y, 6.0f, 2.0f)
        {
        }


        public override void Init()
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/barrel");

            base.Init();
        }

        public override void Explode()
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.BarelExplosion);

            base.Explode();
        }
    }
}
