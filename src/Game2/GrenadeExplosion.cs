/*
 * A reusable one-shot explosion animation. Explode places it, sets its scale and restarts the
 * animation. Update advances it and returns true on the single update in which it finishes, then
 * deactivates it so a caller can reuse it. Draw uses additive blending under the camera transform
 * and draws nothing while inactive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    public class GrenadeExplosion
    {
        Animation animation;
        AnimationPlayer animationPlayer;
        Vector2 position;
        public bool active; 
        float scale;
        Random random;
        Texture2D tex;

        public GrenadeExplosion()
        {
            animationPlayer = new AnimationPlayer();
            random = new Random();

            tex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/explosion4");

            // The sprite sheet is loaded once per instance and reused by every Explode call.
            animation = new Animation(tex, 24, 20, false, 4, 6);
        }

        public void Explode(Vector2 position, float scale, int id)
        {
            this.position = position;
            this.scale = scale;

            animationPlayer.PlayAnimation(animation);
            active = true;
        }
        public bool Update(GameTime gameTime)
        {
            if (active)
            {
                animationPlayer.Update(gameTime);

                // When the animation has finished, the explosion deactivates and detaches the
                // animation. The result is true only this once, because active is false on later
                // calls.
                if (animation.isFinished)
                {
                    active = false;
                    animationPlayer.Animation = null;
                    return true;
                }
            }
            return false;
        }

        public void Draw(GameTime gameTime)
        {
            if (active)
            {
                Matrix transformationMatrix = Camera.Instance.CreateTransfoMatrix(1,1);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transformationMatrix);

                animationPlayer.Draw(position, Color.White, 0.0f, scale, SpriteEffects.None);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
        
    }
}
