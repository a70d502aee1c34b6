/*
 * Draws a horizontal strip of six copies of one background texture behind the level, scrolled with
 * a parallax factor. Positions are fixed at construction and Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;


namespace Game2
{
    class Level5Background
    {
        Matrix transfoMatrix;

        Texture2D[] textures;
        Vector2[] positions;

        public Level5Background()
        {
            textures = new Texture2D[6];

            textures[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background3");
            textures[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background3");
            textures[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background3");
            textures[3] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background3");
            textures[4] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background3");
            textures[5] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Background3");
            
            positions = new Vector2[6];

            // Centres start at x = 1300 and step by one texture width; drawn around their centres,
            // neighbours meet edge to edge. For a 1000-px texture the strip spans x = 800 to 6800,
            // centred at y = 300.
            positions[0] = new Vector2(1600 - 300, 300);
            positions[1] = new Vector2(1600 - 300 + textures[0].Width, 300);
            positions[2] = new Vector2(1600 - 300 + textures[0].Width * 2, 300);
            positions[3] = new Vector2(1600 - 300 + textures[0].Width * 3, 300);
            positions[4] = new Vector2(1600 - 300 + textures[0].Width * 4, 300);
            positions[5] = new Vector2(1600 - 300 + textures[0].Width * 5, 300);
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime)
        {
            // Factor 0.8 makes the strip scroll at 80% of camera speed, so it appears farther
            // away.
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(0.8f, 1f);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

            for (int i = 0; i < textures.Length; ++i)
            {
                // The origin at half size makes each position the texture's centre.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textures[i], positions[i], null, Color.White,
                    0, new Vector2(textures[i].Width / 2, textures[i].Height / 2), 1f, SpriteEffects.None, 0);
            }

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
