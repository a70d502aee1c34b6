/*
 * Tile-placed hazard built on DrawableComponent that hangs in place until something triggers it,
 * then drops with growing speed. Update checks each of the four player slots and starts the fall
 * when an initialized, active, living player is horizontally within a random distance chosen per
 * instance. A collision with a player bullet also starts the fall. Reset puts the object back at
 * its start position and stops the fall.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Game2
{
    class Pic : DrawableComponent
    {
        public Pic(int x, int y)
        {
            // This runs before the texture loads, and a subclass override runs before that
            // subclass's own constructor body.
            Init();
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Tiles/pic");

            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            // Column and row become world coordinates, then the sprite is raised by half its
            // height minus 96; for a 256-pixel-tall texture that lifts it 32 units.
            startPosition = new Vector2((x * Tile.Width), ((y * Tile.Height) - (texture.Height / 2 - 96)));

            geom = new Geom();
            geom.CreateRectangleGeom(texture, startPosition);

            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            geom.collisionCategory = Category.Pic;
            geom.scale = 1.0f;
            geom.name = GeomName.Pic;

            // Collides only with players, helicopter spawners and enemies.
            geom.CollidesWith.Add(Category.Player);
            geom.CollidesWith.Add(Category.HelicoSpawner);
            geom.CollidesWith.Add(Category.Enemy);

            scale = 1f;
            geom.Active = true;

            // This relies on the base constructor having created random; Next excludes its upper
            // bound, so the trigger distance is 50 to 199.
            dist = random.Next(50, 200);
        }

        public virtual void Init()
        {

        }

        public override void Reset()
        {
            base.Reset();
            isFalling = false;
            // Acceleration must be restored along with isFalling, or a reused object would drop at
            // the speed it reached last time.
            acceleration = 2;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!Active)
            {
                return;
            }

            if(!isFalling)
            {
                // Only the horizontal gap is tested, so a player directly above or below within
                // dist also triggers the fall; once it starts, only Reset can stop it.
                for (int i = 0; i < 4; i++)
                {
                    if (GameInfo.Instance.playerInfo[i].initialized && GameInfo.Instance.playerInfo[i].active && GameInfo.Instance.playerInfo[i].alive)
                    {
                        if (Math.Abs(geom.position.X - GameInfo.Instance.playerInfo[i].position.X) < dist)
                        {
                            isFalling = true;
                        }
                    }
                }
            }
            else
            {
                // Speed grows by 0.2 per update, not per second: moves of 2, 2.2 and 2.4 cover 6.6
                // units in three frames.
                geom.position.Y += acceleration;
                acceleration += 0.2f;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Renders the same way as the base Draw, including switching the geom on when visible and
        /// off otherwise.
        /// </summary>
        public void Draw2(GameTime gameTime)
        {
            if (texture != null && active && Camera.Instance.IsObjectVisibleByCamera(geom.position, texture))
            {
                geom.Active = true;
                //Begin du draw
                transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(
                    texture,
                    geom.position,
                    null,
                    Color.White,
                    geom.angle,
                    origin,
                    scale,
                    SpriteEffects.None,
                    0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();

            }
            else
            {
                geom.Active = false;
            }
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            // Only player bullets trigger the fall here; the other colliding categories leave it
            // hanging.
            if (geom2.name == GeomName.PlayerBullet)
            {
                isFalling = true;
            }
        }

        bool isFalling = false;
        int dist;
        float acceleration = 2;
    }

}
