/*
 * Draws a strip of six background tiles that alternate between two textures, placed once in the
 * constructor along a row at height 450. Draw applies a camera transform with a 0.8 factor and
 * draws every tile at 1.3 scale about its centre; Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Level1Background
    {
        Matrix transfoMatrix;

        Texture2D[] textures;
        Vector2[] positions;

        public Level1Background()
        {
            // The constructor loads content, so GameInfo.Instance.inGameContent must be ready
            // before a background is created.
            textures = new Texture2D[6];
            textures[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background1");
            textures[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background2");
            textures[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background1");
            textures[3] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background2");
            textures[4] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background1");
            textures[5] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background2");

            positions = new Vector2[6];
            positions[0] = new Vector2(1000, 450);
            // Tiles step by the first texture's width times the 1.3 draw scale, so drawn tiles
            // meet edge to edge when both textures share that width; with an 800-pixel texture the
            // centres sit at 1000, 2040, 3080 and so on.
            positions[1] = new Vector2(1000 + textures[0].Width * 1.3F, 450);
            positions[2] = new Vector2(1000 + textures[0].Width * 1.3F * 2, 450);
            positions[3] = new Vector2(1000 + textures[0].Width * 1.3F * 3, 450);
            positions[4] = new Vector2(1000 + textures[0].Width * 1.3F * 4, 450);
            positions[5] = new Vector2(1000 + textures[0].Width * 1.3F * 5, 450);
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime)
        {
            // Aply camera transformation to get the background moving along the player
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(0.8F, 1);
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
            // Draw of the background
            for (int i = 0; i < textures.Length; i++)
            {
                // The origin is the texture centre, so positions[i] is where each tile's centre
                // lands and the 1.3 scale grows the tile around that point.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textures[i], positions[i], null, Color.White, 0, 
                    new Vector2(textures[i].Width/2, textures[i].Height/2), 1.3F, SpriteEffects.None, 0);
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
