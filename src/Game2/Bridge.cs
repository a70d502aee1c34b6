/*
 * Animates a ten-tile bridge that swings down from upright to flat once activated, and makes its
 * tiles solid only when it lands. Activate starts the fall. Update turns it a little faster each
 * frame. On the first flat frame, Update marks the ten grid tiles Impassable and starts a smoke
 * burst. Draw renders the plank rotated about the right end of the span.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;


namespace Game2
{
    class Bridge
    {
        /// <summary>
        /// Grid coordinates (column, row), not pixels: ten consecutive columns on one row. They
        /// serve as level.tiles indices and, multiplied by Tile.Width/Height, as draw positions.
        /// </summary>
        public List<Vector2> Tiles;

        private Level level;
        private Texture2D tex;

        private bool active = false;
        private bool down = false;
        /// <summary>
        /// Starts at -π/2 (upright) and is clamped at -π (flat) once the fall ends.
        /// </summary>
        private float rotation = -(float)Math.PI / 2;
        /// <summary>
        /// Grows by 0.001 per frame, so after n frames the bridge has turned 0.001·n(n+1)/2
        /// radians; covering π/2 takes about 56 updates.
        /// </summary>
        private float accel = 0.001f;

        public Bridge(Vector2 position, Level level)
        {
            this.level = level;
            Tiles = new List<Vector2>();

            tex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Tiles/2/bridge");

            for (int i = 0; i < 10; ++i)
            {
                Tiles.Add(new Vector2(position.X + i, position.Y));
            }
        }

        public void Activate()
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.Bridge);
            active = true;
        }

        public void Update(GameTime gameTime)
        {
            if (active)
            {
                if (rotation > -Math.PI)
                {
                    rotation -= accel;
                    accel += 0.001f;
                }
                else
                {
                    rotation = -(float)Math.PI;
                    // The down flag makes the tile switch and the smoke burst happen once rather
                    // than on every later frame.
                    if(!down)
                    { 
                        for (int i = 0; i < 10; ++i)
                        {
                            level.tiles[(int)Tiles[i].X, (int)Tiles[i].Y].Collision = TileCollision.Impassable;
                        }
                        down = true;


                        ParticleManager.Instance.crusherSmokeEmitter1.Reset(new Vector2(Tiles[0].X * Tile.Width, (Tiles[0].Y + 1) * Tile.Height), Vector2.Zero);
                        ParticleManager.Instance.crusherSmokeEmitter1.Start();
                    }
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            Matrix transfoMatrix;
            
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
            // The pivot is the bottom-right corner of the last tile and the origin is zero, so at
            // -π the flipped texture lies leftward across the span.
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(tex, new Vector2((Tiles[9].X + 1) * Tile.Width, (Tiles[9].Y + 1) * Tile.Height), null, Color.White,
                    rotation, new Vector2(), 1f, SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
