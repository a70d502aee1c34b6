/*
 * A checkpoint flag placed by tile coordinates. Until Activate is called it draws a static pole
 * sprite; after that it plays the flag animation. Draw opens and closes its own SpriteBatch with
 * the camera transform, so it must not be called inside another Begin/End pair.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game2
{
    class Flag
    {
        public Vector2 tilePosition;
        Vector2 position;

        Texture2D poto;

        Animation anim;
        AnimationPlayer animPlayer;

        bool active;

        public Flag(int x, int y)
        {
            // Pixel position is tile column times Tile.Width and tile row times Tile.Height, moved
            // 4 pixels down.
            position = new Vector2(x * Tile.Width, y *Tile.Height +4);
            tilePosition = new Vector2(x, y);

            animPlayer = new AnimationPlayer();
            anim = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/flag"), 18, 120, true, 6, 3);

            animPlayer.PlayAnimation(anim);

            poto = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/poto");
        }

        public void Activate()
        {
            active = true;
        }

        public void Update(GameTime gameTime)
        {
            // The animation only advances once the flag is activated; before that its frame is
            // never stepped.
            if(active)
            {
                animPlayer.Update(gameTime);
            }
        }
        public void Draw(GameTime gameTime)
        {
            Matrix transformationMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transformationMatrix);
            if(active)
            {
                animPlayer.Draw(position, Color.White, 0.0f, 1, SpriteEffects.None);
            }
            else
            {
                // The inactive pole is drawn 40 pixels left of and 52 pixels above the flag's
                // pixel position.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(poto, new Vector2(position.X - 40, position.Y - 52), Color.White);
            }
       

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
