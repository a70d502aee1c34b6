#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using System;
#endregion

namespace Game2
{
    /// <summary>
    /// Represents an animated explosion.
    /// </summary>
    public class Explosion
    {
        /// <summary>
        /// The explosion animation.
        /// </summary>
        private Animation animation;

        /// <summary>
        /// The explosion animation player.
        /// </summary>
        private AnimationPlayer animationPlayer;

        /// <summary>
        /// The explosion position.
        /// </summary>
        private Vector2 position;

        /// <summary>
        /// Value indicating if the explosion is active or not.
        /// </summary>
        public bool active;

        /// <summary>
        /// The scale.
        /// </summary>
        private float scale;

        /// <summary>
        /// The random.
        /// </summary>
        private Random random;

        /// <summary>
        /// Array of textures.
        /// </summary>
        private Texture2D[] tex;

        /// <summary>
        /// Initializes a new instance of the <see cref="Explosion"/> class.
        /// </summary>
        public Explosion()
        {
            // All textures are loaded once at construction, so Explode only builds a new
            // animation.
            this.animationPlayer = new AnimationPlayer();
            this.random = new Random();
            this.tex = new Texture2D[5];

            this.tex[0] = GameInfo.Instance.inGameContent.Load<Texture2D>(
                "Sprites/Weapons/explosion1");
            this.tex[1] = GameInfo.Instance.inGameContent.Load<Texture2D>(
                "Sprites/Weapons/explosion2");
            this.tex[2] = GameInfo.Instance.inGameContent.Load<Texture2D>(
                "Sprites/Weapons/explosion3");
        }

        /// <summary>
        /// Activates the explosion.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="id">The id</param>
        public void Explode(Vector2 position, float scale, int id)
        {
            // The id is 1-based. Only slots 0 to 2 are loaded, so ids 1 to 3 map to textures.
            id--;
            // There are 24 frames of 20 ms on a 4 x 6 sheet, not looping, so one blast lasts about
            // half a second.
            this.animation = new Animation(
                this.tex[id], 24, 20, false, 4, 6);
            this.position = position;
            this.scale = scale;
            this.animationPlayer.PlayAnimation(this.animation);
            this.active = true;
        }

        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        /// <returns>True or false</returns>
        public bool Update(GameTime gameTime)
        {
            if (this.active)
            {
                // Process passing time.
                this.animationPlayer.Update(gameTime);

                // If the animation is finished...
                if (this.animation.isFinished)
                {
                    // Deactivate it.
                    this.active = false;
                    this.animationPlayer.Animation = null;
                    // Returns true only on the single update in which the animation finishes. It
                    // returns false otherwise, including while inactive.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Draw(GameTime gameTime)
        {
            if (this.active)
            {
                // Draw the animation.
                Matrix transfo = Camera.Instance.CreateTransfoMatrix(1.0f, 1.0f);
                // Additive blending brightens whatever lies under the blast instead of covering
                // it.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive,
                null, null, null, null, transfo);
                this.animationPlayer.Draw(this.position, Color.White, 0, this.scale, SpriteEffects.None);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
