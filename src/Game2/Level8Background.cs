/*
 * Draws level 8's backdrop as four textures laid side by side in world space. It draws in its own
 * SpriteBatch pass through the camera transform, and Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class Level8Background
    {
        Matrix transfoMatrix;
        Texture2D[] textures;
        Vector2[] positions;
        Vector2 origin;

        public Level8Background()
        {
            textures = new Texture2D[4];
            positions = new Vector2[4];

            textures[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level8/level8_fond1");
            textures[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level8/level8_fond2");
            textures[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level8/level8_fond3");
            textures[3] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level8/level8_fond4");

            // Positions are 5000 units apart from X 128, all at Y -180. At the 1.25 scale,
            // 4000-pixel-wide textures would meet exactly.
            positions[0] = new Vector2(128, -180);
            positions[1] = new Vector2(5128, -180);
            positions[2] = new Vector2(10128, -180);
            positions[3] = new Vector2(15128, -180);

            origin = new Vector2(0, 0);
        }
        public void Update(GameTime gameTime)
        {

        }

        public void Draw(GameTime gameTime)
        {
            // Recomputed on each call so the backdrop scrolls with the camera.
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

            for (int i = 0; i < textures.Length; i++)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textures[i], positions[i], null, Color.White, 0, origin, new Vector2(1.25f, 1.25f), SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
