/*
 * Particle burst that sprays a set number of coloured particles from one point and lets them age
 * out. Reset fills the shared particles list. Update runs every modifier and then the particle's
 * own update on each live particle, and removes particles that have outlived the emitter's
 * lifeTime. Draw renders them only while the emitter is started. Once the list is empty, Update
 * clears start, which also stops Draw.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    public class BloodEmitter : Emitter
    {
        /// <summary>
        /// Holds the particle count as it stands after Reset and after each removal in Update.
        /// </summary>
        int k;
        /// <summary>
        /// Defaults used when a constructor overload does not pass a colour or rotation speed.
        /// </summary>
        Color color = Color.White;
        float rotSpeed = 0.05f;

        /// <summary>
        /// Shortest overload: particles are white and get a rotation speed of 0.05 in each Update.
        /// </summary>
        public BloodEmitter(Texture2D texture, Vector2 position, float lifeTime, int particleCount, int maxRadius)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.particleCount = particleCount;
            this.MaxRadius = maxRadius;
        }

        public BloodEmitter(Texture2D texture, Vector2 position, float lifeTime, int particleCount, int maxRadius, Color color)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.particleCount = particleCount;
            this.MaxRadius = maxRadius;
            this.color = color;
        }

        public BloodEmitter(Texture2D texture, Vector2 position, float lifeTime, int particleCount, int maxRadius, Color color, float rotationSpeed)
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
        /// These loops run over every particle in the list.
        /// </summary>
        public override void ChangeLifeTime(float lifeTime)
        {
            // This sets each particle's LifeTime. Update decides whether a particle is alive by
            // comparing its Age with the emitter's own lifeTime field, which this method leaves
            // unchanged.
            for (int i = 0; i < particles.Count; i++)
                particles[i].LifeTime = lifeTime;
        }

        public override void ChangePosition(Vector2 position)
        {
            for(int i = 0; i < particles.Count; i++)
                particles[i].Position = position;
        }

        /// <summary>
        /// Appends particleCount new particles at the given position. Each gets the emitter's
        /// lifeTime and colour, scale 1, a starting vector from RandomVector(-MaxRadius, MaxRadius)
        /// and a rotation from random.Next(360). Orientation is not used, and particles already in
        /// the list are kept.
        /// </summary>
        public override void Reset(Vector2 position, Vector2 orientation)
        {
            for(int i = 0; i < particleCount; i++)
            {
                particles.Add(new Particle(lifeTime, position, RandomVector(-MaxRadius, MaxRadius), random.Next(360), color, 1f));
            }

            k = particles.Count;
        }

        public override void Update(GameTime gameTime)
        {
            // Frame step in seconds; modifiers and particles both advance by this amount.
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (IsStarted)
            {
                // going through the list backwards because we may remove items from the list
                for (int i = particles.Count - 1; i >= 0; i--)
                {
                    // if the particle's age is less than its lifetime, it's still alive and needs to be updated
                    if (particles[i].Age < lifeTime)
                    {
                        // apply each of the particle modifiers to this particle
                        for (int j = 0; j < modifiers.Count; j++)
                        {
                            // Modifiers run before the particle's own Update, so their changes
                            // take effect in this frame's step.
                            modifiers[j].Update(particles[i], elapsedTime);
                        }

                        particles[i].Update(elapsedTime, rotSpeed);
                    }
                        // if the particle's age is greater than its lifetime, it's dead and should be removed
                    else
                    {
                        particles.RemoveAt(i--);
                        k = particles.Count;
                    }
                }
            
            }

            // Runs even when the emitter is not started, so an empty list always leaves start
            // false.
            if (particles.Count == 0)
                start = false;
        }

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
