/*
 * Steps through the frames of an Animation laid out on a sprite sheet and draws the current frame.
 * PlayAnimation selects an animation and its starting frame. Update advances frameIndex by elapsed
 * milliseconds measured against FrameTime, then recomputes the source rectangle. Draw blits that
 * rectangle through the shared SpriteBatch, centred on Origin. A non-looping animation stops on
 * its last frame and sets the Animation's isFinished flag, which the player clears each time it
 * starts one.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    /// <summary>
    /// Plays sprite-sheet animations laid out in rows of numcol frames.
    /// </summary>
    public class AnimationPlayer
    {
        /// <summary>
        /// Public field behind the Animation property. StopAnimation and Dispose set it to null,
        /// after which Update and Draw do nothing.
        /// </summary>
        public Animation animation;
        int frameIndex;
        /// <summary>
        /// Milliseconds gathered toward the next frame change. Reset to 0 whenever an animation
        /// starts.
        /// </summary>
        float time;
        /// <summary>
        /// Sheet cell that Draw uses. It is recomputed on each start and on every Update while
        /// playing.
        /// </summary>
        Rectangle source;
        /// <summary>
        /// Cleared by StopAnimation and when a non-looping animation holds its last frame. While it
        /// is false, Update leaves the frame unchanged.
        /// </summary>
        public bool isPlaying;

        // Constructeur
        public AnimationPlayer() { }
        public int FrameIndex
        {
            get { return frameIndex; }
        }
        public Animation Animation
        {
            get { return animation; }
            set { animation = value; }
        }
        /// <summary>
        /// Centre of one frame, so Draw rotates and scales each frame around its middle. It needs
        /// an animation to be set.
        /// </summary>
        public Vector2 Origin
        {
            get { return new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight / 2); }
        }
        public void PlayAnimation(Animation animation)
        {
            // Calling again with the same looping animation leaves it running. The same
            // non-looping animation restarts from frame 0 on every call.
            if (this.Animation == animation && animation.IsLooping)
                return;

            frameIndex = 0;
            // Frame to cell: column = index % numcol, row = index / numcol. For example, with
            // numcol 4, frame 6 is column 2, row 1.
            source = new Rectangle((frameIndex % animation.numcol) * (animation.FrameWidth), (int)Math.Floor((double)(frameIndex / animation.numcol)) * animation.FrameHeight, animation.FrameWidth, animation.FrameHeight);
            isPlaying = true;
            animation.isFinished = false;
            this.animation = animation;
            animation.isFinished = false;
            time = 0;
        }

        /// <summary>
        /// Starts from a given frame. Unlike the other overload, it returns for the same animation
        /// whether or not that animation loops.
        /// </summary>
        public void PlayAnimation(Animation animation, int frame)
        {
            if (this.Animation == animation)
                return;

            animation.isFinished = false;
            frameIndex = frame;
            source = new Rectangle((frameIndex % animation.numcol) * (animation.FrameWidth), (int)Math.Floor((double)(frameIndex / animation.numcol)) * animation.FrameHeight + 2, animation.FrameWidth, animation.FrameHeight - 2);
            isPlaying = true;
            this.animation = animation;
            animation.isFinished = false;
            time = 0;
        }

        public void StopAnimation()
        {
            animation = null;
            isPlaying = false;
        }

        public void Update(GameTime gameTime)
        {
            if((this.Animation != null) && (isPlaying))
            {
                // A non-looping animation already on its last frame stops here, before any time is
                // added. It holds that frame, and isFinished is set on the Update after the frame
                // is reached.
                if (!this.Animation.IsLooping && frameIndex == (this.Animation.FrameCount - 1))
                {
                    isPlaying = false;
                    animation.isFinished = true;
                    return;
                }

                // TimeSpan.Milliseconds is the 0 to 999 millisecond component, as an int.
                time += gameTime.ElapsedGameTime.Milliseconds;

                // Each full FrameTime advances one frame, so one Update can step several frames.
                // For example, with FrameTime 100 and 250 ms pending, two steps run and 50 ms is
                // left over.
                while (time > this.Animation.FrameTime)
                {
                    time -= this.Animation.FrameTime;
                    // Reverse play runs toward frame 0. A looping animation wraps from 0 to
                    // FrameCount - 1; otherwise the frame clamps at 0.
                    if (animation.reverse)
                    {
                        if (this.Animation.IsLooping)
                        {
                            frameIndex--;
                            if (frameIndex <= -1)
                                frameIndex = animation.FrameCount - 1;
                        }
                        else
                            frameIndex = Math.Max(frameIndex - 1, 0);
                    }
                    else
                    {
                        // Forward play with looping wraps by modulo; for example, with FrameCount
                        // 8 the frame goes from 7 to 0. Without looping it clamps at FrameCount -
                        // 1, where the check above stops it.
                        if (this.Animation.IsLooping)
                            frameIndex = (frameIndex + 1) % this.Animation.FrameCount;
                        else
                            frameIndex = Math.Min(frameIndex + 1, this.Animation.FrameCount - 1);
                    }
                }

                // The row offset is 2 pixels lower and the height 2 pixels shorter, which trims
                // the top two rows of each cell. This matches the frame-taking overload of
                // PlayAnimation.
                source = new Rectangle((frameIndex % animation.numcol) * (animation.FrameWidth), (int)Math.Floor((double)(frameIndex / animation.numcol)) * animation.FrameHeight + 2, animation.FrameWidth, animation.FrameHeight - 2);
            }
        }

        public void Draw(Vector2 position, Color color, float rotation, float scale, SpriteEffects spriteEffects)
        {
            // Skips drawing when no animation is set or its texture is disposed. The SpriteBatch
            // must already be between Begin and End.
            if ((this.Animation != null) && (!this.Animation.Texture.IsDisposed))
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(this.Animation.Texture, position, source, color, rotation, this.Origin, scale, spriteEffects, 0);
        }

        /// <summary>
        /// Same as the other Draw, but with separate X and Y scale.
        /// </summary>
        public void Draw(Vector2 position, Color color, float rotation, Vector2 scale, SpriteEffects spriteEffects)
        {
            if ((this.Animation != null) && (!this.Animation.Texture.IsDisposed))
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(this.Animation.Texture, position, source, color, rotation, this.Origin, scale, spriteEffects, 0);
        }

        /// <summary>
        /// Disposes the Animation object itself, not only this player's reference to it. An
        /// animation must be set when this is called.
        /// </summary>
        public void Dispose()
        {
            animation.Dispose();
            animation = null;
        }
    }
}
