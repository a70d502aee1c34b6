using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// A smoke emitter
    /// </summary>
    public class SmokeEmitter : Emitter
    {
        /// <summary>
        /// Holds the particle count after every add or removal.
        /// </summary>
        private int k;
        private Color color = Color.White;
        private float rotSpeed = 0.01f;

        /// <summary>
        /// Custom constructor using the set variables
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="position"></param>
        /// <param name="lifeTime"></param>
        /// <param name="particleCount"></param>
        /// <param name="maxRadius"></param>
        public SmokeEmitter(Texture2D texture, Vector2 position, float lifeTime, int particleCount, int maxRadius)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.particleCount = particleCount;
            this.MaxRadius = maxRadius;
        }

        public SmokeEmitter(Texture2D texture, Vector2 position, float lifeTime, int particleCount, int maxRadius, Color color)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.particleCount = particleCount;
            this.MaxRadius = maxRadius;
            this.color = color;
        }

        public SmokeEmitter(Texture2D texture, Vector2 position, float lifeTime, int particleCount, int maxRadius, Color color, float rotationSpeed)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.particleCount = particleCount;
            this.MaxRadius = maxRadius;
            this.color = color;
            this.rotSpeed = rotationSpeed;
        }

        /// <summary>
        /// Change lifetime of particles
        /// </summary>
        /// <param name="lifeTime"></param>
        public override void ChangeLifeTime(float lifeTime)
        {
            // Every particle in the list changes, however many Reset appended or Update removed.
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].LifeTime = lifeTime;
            }
        }

        /// <summary>
        /// Position update
        /// </summary>
        /// <param name="position"></param>
        public override void ChangePosition(Vector2 position)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].Position = position;
            }
        }

        /// <summary>
        /// Resets particules
        /// </summary>
        /// <param name="position"></param>
        /// <param name="orientation"></param>
        public override void Reset(Vector2 position, Vector2 orientation)
        {
            // Adds a new set of particles on each call instead of replacing the old ones, so
            // repeated calls grow the list.
            for (int i = 0; i < particleCount; i++)
            {
                particles.Add(new Particle(lifeTime, position, RandomVector(-MaxRadius, MaxRadius), random.Next(360), color, 1)); // Adds new particles to the list.
            }
            k = particles.Count;
        }

        /// <summary>
        /// updates the particles
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (IsStarted)
            {
                for (int i = 0; i < particles.Count; i++)
                {
                    // Ages are checked against the emitter's lifeTime, not each particle's own
                    // LifeTime.
                    if (particles[i].Age < lifeTime)
                    {
                        for (int j = 0; j < modifiers.Count; j++)
                        {
                            modifiers[j].Update(particles[i], dt);
                        }
                        particles[i].Update(dt, rotSpeed);
                    }
                    else
                    {
                        // i steps back, so the particle that moved into slot i is updated this
                        // frame too.
                        particles.RemoveAt(i--);// Removes the particles if they are dead.
                        k = particles.Count;
                    }
                }
            }
            // The emitter stops itself once every particle is gone.
            if (particles.Count == 0)
            {
                start = false;
            }
        }

        /// <summary>
        /// Draws the particles
        /// </summary>
        public override void Draw()
        {
            if (IsStarted)
            {
                for (int i = 0; i < particles.Count; i++)
                {
                    particles[i].Draw(texture);
                }
            }
        }
    }
}
