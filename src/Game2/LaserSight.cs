/*
 * A timed laser-sight special built on Special. Activate starts it when it is ready. Update places
 * and aims the beam from the player's position and aim direction each frame, and ends it after
 * duration milliseconds. Draw renders the beam with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MenuGameState;

namespace Game2
{
    class LaserSight : Special
    {
        private Texture2D texture;
        private Vector2 origin;
        public float angle;
        public Vector2 position;
        public float damage;
        int distanceFromPlayer = 60;

        public LaserSight(int reloadDelay, int duration, int id, int damage)
            : base(reloadDelay, duration, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/LaserSight");
            // The origin sits at the left edge, vertically centered, so the beam extends from
            // position along angle.
            this.origin = new Vector2(0, texture.Height / 2);
            this.damage = damage;
        }

        public override void Activate()
        {
            // Does nothing until the reload is done; otherwise the active timer restarts from
            // zero.
            if (!isReady) return;
            timerActive = 0;
            base.Activate();
        }

        private float SignedAngle(Vector2 v1, Vector2 v2)
        {
            // Returns the angle from v1 to v2 in radians, with its sign taken from the cross
            // product. For v1 = (1, 0) and v2 = (0, 1), perpDot is 1 and the dot is 0, giving
            // pi/2.
            float perpDot = (v1.X * v2.Y) - (v1.Y * v2.X);
            return (float)Math.Atan2(perpDot, Vector2.Dot(v1, v2));
        }

        public override void Update(GameTime gameTime, Vector2 position, int side, Vector2 direction)
        {
            base.Update(gameTime, position, side, direction);

            if (!Active) return;

            position.Y += 15;
            this.position = position;

            int sideOffsetX = 0;

            // With no aim, the beam points horizontally toward the facing side, which also keeps
            // Normalize away from a zero vector. Aiming straight up shifts the beam 15 units
            // opposite the facing side.
            if (direction == Vector2.Zero)
            {
                direction = new Vector2(side, 0);
            }
            else if (direction == Vector2.UnitY)
            {
                sideOffsetX = -15 * side;
            }

            direction = Vector2.Normalize(direction); 


            // Negated because screen Y grows downward while the aim's Y counts upward, as the
            // minus on the Y offset below also shows.
            angle = -SignedAngle(new Vector2(1, 0), direction);

            // Moves the beam start up to 72 units along X and 90 along Y. Aiming (1, 0) moves it
            // 72 right and 5 down; aiming straight up moves it 85 up.
            this.position.X += (direction.X * 1.2f) * distanceFromPlayer + sideOffsetX;
            this.position.Y -= (direction.Y * 1.5f) * distanceFromPlayer - 5;
            
            timerActive += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (timerActive > duration)
            {
                Deactivate();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (texture != null && Active)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transfoMatrix);
          
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, position, null, Color.White, angle, origin, 1, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
            base.Draw(gameTime);
        }



    }
}
