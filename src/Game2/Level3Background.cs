/*
 * Draws the level 3 backdrop in two passes: the main image is alpha-blended through Draw, and a
 * lights image is added over the scene through DrawOnTopOfPlayer. Both passes use the same
 * position, origin and 1.334 scale, so the layers line up; Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class Level3Background
    {
        Matrix transfoMatrix;
        Texture2D texture, lights;
        Vector2 position, origin;

        public Level3Background()
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level3");
            lights = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level3lights");

            // A fixed world position for the top-left corner, since the origin is (0, 0); the
            // camera matrix moves it on screen.
            position = new Vector2(-155, -870);
            origin = new Vector2(0, 0);
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime)
        {
            transfoMatrix = Camera.Instance.CreateTransfoMatrix();

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, position, null, Color.White, 0f, origin, 1.334f, SpriteEffects.None, 0f);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }

        public void DrawOnTopOfPlayer(GameTime gameTime)
        {
            transfoMatrix = Camera.Instance.CreateTransfoMatrix();

            // Additive blending brightens what lies beneath the lights instead of covering it.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, transfoMatrix);

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(lights, position, null, Color.White, 0f, origin, 1.334f, SpriteEffects.None, 0f);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
