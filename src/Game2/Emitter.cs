/*
 * Base class for particle emitters. It holds a particle list, a modifier list, a texture, a spawn
 * position, a lifetime and a started flag. Reset, Update, Draw, ChangeLifeTime and ChangePosition
 * do nothing here; derived emitters such as HelicoSmokeEmitter fill them in to spawn, age and draw
 * particles. Start and Stop only flip the flag that such a derived Update reads to decide whether
 * to spawn. RandomVector gives derived classes whole-number random vectors from one shared Random.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class Emitter
    {
        #region Fields
        protected List<Particle> particles = new List<Particle>();
        protected List<Modifier> modifiers = new List<Modifier>();
        protected Texture2D texture;
        protected Vector2 position = Vector2.Zero;
        protected float lifeTime = 5;
        protected int particleCount = 100;
        protected bool start;
        /// <summary>
        /// One Random per emitter instance, and both RandomVector overloads draw from it.
        /// </summary>
        protected Random random = new Random();
        /// <summary>
        /// Upper bound for the random speed factor HelicoSmokeEmitter gives each particle.
        /// Random.Next excludes this bound, so speeds run from 0 to MaxRadius - 1.
        /// </summary>
        int maxRadius = 150;
        #endregion

        #region Properties
        /// <summary>
        /// Reads the flag set by Start and Stop.
        /// </summary>
        public bool IsStarted
        {
            get { return start; }
        }

        public List<Modifier> Modifiers
        {
            get { return modifiers; }
            set { modifiers = value; }
        }

        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float LifeTime
        {
            get { return lifeTime; }
            set { lifeTime = value; }
        }

        public int ParticleCount
        {
            get { return particleCount; }
            set { particleCount = value; }
        }

        public int MaxRadius
        {
            get { return maxRadius; }
            set { maxRadius = value; }
        }
        #endregion

        #region Methods
        public virtual void Reset(Vector2 position, Vector2 orientation) { }

        public virtual void Update(GameTime gameTime) { }

        public virtual void Draw() { }

        public virtual void ChangeLifeTime(float lifeTime) { }

        public virtual void ChangePosition(Vector2 position) { }

        /// <summary>
        /// Each component comes from Random.Next, which includes minValue and excludes maxValue, so
        /// RandomVector(0, 10) yields whole numbers from 0 to 9. Equal bounds give that one value,
        /// and a minValue above maxValue makes Random.Next throw.
        /// </summary>
        protected Vector2 RandomVector(int minValue, int maxValue)
        {
            return new Vector2(
                (float)random.Next(minValue, maxValue),
                (float)random.Next(minValue, maxValue));
        }

        protected Vector2 RandomVector(
            int minValueX, int maxValueX,
            int minValueY, int maxValueY)
        {
            // Swaps reversed bounds on each axis so Random.Next never receives a minimum above its
            // maximum. For example, X bounds 500 and -500 become -500 to 500.
            int swap = 0;
            if (maxValueX < minValueX)
            {
                swap = maxValueX;
                maxValueX = minValueX;
                minValueX = swap;
            }
            if (maxValueY < minValueY)
            {
                swap = maxValueY;
                maxValueY = minValueY;
                minValueY = swap;
            }

            return new Vector2(
                (float)random.Next(minValueX, maxValueX),
                (float)random.Next(minValueY, maxValueY));
        }

        /// <summary>
        /// Only sets the flag. In HelicoSmokeEmitter, particles that already exist keep ageing and
        /// drawing whether or not the emitter is started.
        /// </summary>
        public void Start()
        {
            start = true;
        }

        public void Stop()
        {
            start = false;
        }
        #endregion
    }
}
