/*
 * Draws the level 4 background as three tall image segments stacked vertically, each scaled by
 * about 1.34, plus a matching set of light overlays. Draw renders the base images with alpha
 * blending before the players. DrawOnTopOfPlayer renders the overlays additively afterwards, at
 * the same positions and scale so they line up. Both rebuild the camera transform on each call so
 * the background scrolls with the camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Level4Background
    {
        Matrix transfoMatrix;
        Texture2D[] textures;
        Texture2D[] lights;
        Vector2[] positions;
        Vector2 origin;


        public Level4Background()
        {
            textures = new Texture2D[3]; 
            lights = new Texture2D[3]; ;
            positions = new Vector2[3];
            
            textures[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level41");
            textures[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level42");
            textures[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level43");

            lights[0] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level4Additive1");
            lights[1] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level4Additive2");
            lights[2] = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Background/level4Additive3");


            // Segments sit 4050.4958 units apart, starting at -72 and going down, and all share an
            // X of -64.
            positions[0] = new Vector2(-64, -72);
            positions[1] = new Vector2(-64, 3978.4958f);
            positions[2] = new Vector2(-64, 8028.9917f);

            // A zero origin anchors each image at its top-left corner.
            origin = new Vector2(0, 0);
        }

        /// <summary>
        /// Nothing animates; the background is static.
        /// </summary>
        public void Update(GameTime gameTime)
        {
           
        }

        public void Draw(GameTime gameTime)
        {
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
  


            for (int i = 0; i < textures.Length; i++)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textures[i], positions[i], null, Color.White, 0f, origin, new Vector2(1.336f, 1.3324f), SpriteEffects.None, 0);
            }


            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }


        public void DrawOnTopOfPlayer(GameTime gameTime)
        {
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transfoMatrix);
  


            // The loop is bounded by the length of textures, so lights must hold at least as many
            // entries; both hold three.
            for (int i = 0; i < textures.Length; i++)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(lights[i], positions[i], null, Color.White, 0f, origin, new Vector2(1.336f, 1.3324f), SpriteEffects.None, 0);
            }


            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
