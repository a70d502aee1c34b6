/*
 * Draws level 7's backdrop as four side-by-side texture strips in world space through the camera
 * transform. A matching set of light overlays is drawn in a separate pass above the player. Each
 * pass begins and ends the shared SpriteBatch itself, and Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class Level7Background
    {
        /// <summary>
        /// Rebuilt from the camera in each draw pass, so both layers follow camera movement.
        /// </summary>
        Matrix transfoMatrix;
        Texture2D[] textures;
        Texture2D[] lights;
        Vector2[] positions;
        Vector2 origin;

        public Level7Background()
        {
            // The three arrays are parallel: index i pairs a backdrop, its light overlay and their
            // shared top-left position.
            textures = new Texture2D[4];
            lights = new Texture2D[4];
            positions = new Vector2[4];

            textures[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level71");
            textures[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level72");
            textures[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level73");
            textures[3] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level74");

            lights[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level7toiles1");
            lights[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level7toiles2");
            lights[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level7toiles3");
            lights[3] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/Level7/level7toiles4");

            // Strips sit 5304 world units apart, starting at X 110, all at Y -145. At the 1.326
            // horizontal scale, 4000-pixel-wide textures would meet edge to edge.
            positions[0] = new Vector2(110, -145);
            positions[1] = new Vector2(5414, -145);
            positions[2] = new Vector2(10718, -145);
            positions[3] = new Vector2(16022, -145);

            // A zero origin places each texture by its top-left corner at its position.
            origin = new Vector2(0, 0);
        }
        public void Update(GameTime gameTime)
        {

        }

        public void Draw(GameTime gameTime)
        {
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

            for (int i = 0; i < textures.Length; i++)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textures[i], positions[i], null, Color.White, 0, origin, new Vector2(1.326f, 1.325f), SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Second pass, drawn after the player, which puts the lights over the player.
        /// </summary>
        public void DrawOnTopOfPlayer(GameTime gameTime)
        {
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

            // Uses textures.Length to index lights as well; both arrays hold four entries.
            for (int i = 0; i < textures.Length; i++)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(lights[i], positions[i], null, Color.White, 0, origin, new Vector2(1.326f, 1.325f), SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
