namespace Game2
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Represents an animation which belongs to a sprite.
    /// </summary>
    public class Animation
    {
        /// <summary>
        /// column number.
        /// </summary>
        public int numcol;

        /// <summary>
        /// The rows number.
        /// </summary>
        public int numrow;

        /// <summary>
        /// The texture.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// The frame count.
        /// </summary>
        private int nbOfFrames;

        /// <summary>
        /// The time between frame.
        /// </summary>
        private float frameTime;

        /// <summary>
        /// The is looping.
        /// </summary>
        private bool isLooping;

        /// <summary>
        /// Te frame width.
        /// </summary>
        private int frameWidth;

        /// <summary>
        /// The frame height.
        /// </summary>
        private int frameHeight;

        /// <summary>
        /// Whether the animation is finished or not.
        /// </summary>
        public bool isFinished = true;

        /// <summary>
        /// Whether the animation is reversed or not.
        /// </summary>
        public bool reverse = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="Animation"/> class.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="nbOfFrames">The number of frames.</param>
        /// <param name="frameTime">The time between frames.</param>
        /// <param name="isLooping">If true, loop mode is activated.</param>
        /// <param name="numCol">The number of column.</param>
        /// <param name="numRow">The number of row.</param>
        public Animation(Texture2D texture, int nbOfFrames, float frameTime, bool isLooping, int numCol, int numRow)
        {
            this.texture = texture;
            this.nbOfFrames = nbOfFrames;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.numcol = numCol;
            this.numrow = numRow;

            // Frame size is the sheet size divided by the grid using integer division. A 1000 px
            // sheet with 4 columns gives 250 px frames.
            this.frameWidth = texture.Width / this.numcol;
            this.frameHeight = texture.Height / this.numrow;
        }

        /// <summary>
        /// Release the texture.
        /// </summary>
        public void Dispose()
        {
            // This only drops the reference. The content manager that loaded the texture still
            // owns it.
            this.texture = null;
        }

        /// <summary>
        /// Gets the width of a frame of the animation.
        /// </summary>
        public int FrameWidth
        {
            get { return this.frameWidth; }
        }

        /// <summary>
        /// Gets the height of a frame of the animation.
        /// </summary>
        public int FrameHeight
        {
            get { return this.frameHeight; }
        }

        /// <summary>
        /// Gets the number of frames of the animation
        /// </summary>
        public int FrameCount
        {
            get { return this.nbOfFrames; }
        }

        /// <summary>
        /// Gets a value indicating whether is looping or not.
        /// </summary>
        public bool IsLooping
        {
            get { return this.isLooping; }
        }

        /// <summary>
        /// Gets the spritesheet.
        /// </summary>
        public Texture2D Texture
        {
            get { return this.texture; }
            set { this.texture = value; }
        }

        /// <summary>
        /// Gets the time between each frame of the animation.
        /// </summary>
        public float FrameTime
        {
            get { return this.frameTime; }
            set { this.frameTime = value; }
        }
    }
}
