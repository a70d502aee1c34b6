/*
 * Smoke emitter that, while started, adds one particle every 150 ms at the current position. Each
 * particle gets a random direction derived from the last orientation, plus a random spin and
 * speed. Update passes each living particle through every modifier and then Particle.Update, and
 * removes particles older than the emitter's lifeTime. Draw renders each particle with the shared
 * texture. Reset moves the spawn point and sets the orientation the next particle is derived from.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    public class HelicoSmokeEmitter : Emitter
    {
        #region Fields
        /// <summary>
        /// Index of the particle just added. It is incremented after each add and resynced after
        /// each removal, so it tracks particles.Count.
        /// </summary>
        int k;
        /// <summary>
        /// Milliseconds between spawns, compared against timer.
        /// </summary>
        int speed = 150;
        float timer = 0;
        Vector2 orientation;
        #endregion

        #region Constructors
        public HelicoSmokeEmitter(Texture2D texture, Vector2 position,
            float lifeTime, int maxRadius)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            particleCount = particleCount;
            this.MaxRadius = maxRadius;
        }
        #endregion

        #region Methods
        /// <summary>
        /// These loops run over every particle in the list.
        /// </summary>
        public override void ChangeLifeTime(float lifeTime)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].LifeTime = lifeTime;
            }
        }

        public override void ChangePosition(Vector2 position)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].Position = position;
            }
        }

        /// <summary>
        /// Only moves the spawn point and sets the base direction; existing particles keep their
        /// positions.
        /// </summary>
        public override void Reset(Vector2 position, Vector2 orientation)
        {
            this.position = position;
            this.orientation = orientation;
        }
        #endregion

        #region Particle Management
        private void AddParticle()
        {
            // The two perpendiculars of orientation, negated and scaled by 1000, bound the random
            // direction on each axis. For orientation (1, 0) they are about (0, 1) and (0, -1), so
            // X spans 0 to 0 and Y spans -1000 to 1000, and the particle heads straight up or
            // down.
            Vector2 orientation1 =
                Vector2.Normalize(-Rotate(orientation, -MathHelper.PiOver2));
            Vector2 orientation2 =
                Vector2.Normalize(-Rotate(orientation, MathHelper.PiOver2));

            float orientation1X = orientation1.X * 1000;
            float orientation2X = orientation2.X * 1000;

            float orientation1Y = orientation1.Y * 1000;
            float orientation2Y = orientation2.Y * 1000;

            // The result overwrites orientation, so the next particle is derived from this one's
            // direction until Reset sets it again. Starting from (0, ±1), the next spread lies
            // along X.
            orientation = -Vector2.Normalize(
                RandomVector((int)orientation1X, (int)orientation2X,
                             (int)orientation1Y, (int)orientation2Y));

            particles.Add(new Particle(lifeTime, position, orientation,
                random.Next(360), Color.White, 1));

            float twoPiInThousandths = MathHelper.TwoPi * 1000;

            particles[k].Age = 0;
            // Thousandths of a radian, so the rotation is any angle from 0 to 2π.
            particles[k].Rotation = random.Next((int)twoPiInThousandths) / 1000f;
            // The direction is then multiplied by a random whole speed from 0 to MaxRadius - 1.
            particles[k].Velocity = orientation;
            // Radius
            particles[k].Velocity *= random.Next(MaxRadius);

            k++;
            
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (IsStarted)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // Time past 150 ms is dropped when timer resets, so at most one particle spawns
                // per frame.
                if (timer > speed)
                {
                    AddParticle();
                    timer = 0;
                }
            }

            for (int i = 0; i < particles.Count; i++)
            {
                // Removal compares Age with the emitter's lifeTime, not with each particle's
                // LifeTime set by ChangeLifeTime.
                if (particles[i].Age < lifeTime)
                {
                    for (int m = 0; m < modifiers.Count; m++)
                    {
                        modifiers[m].Update(particles[i], elapsedTime);
                    }
                    particles[i].Update(elapsedTime, 0.2f);
                }
                else
                {
                    // Removing at i shifts the next particle into slot i, so i steps back to
                    // update it this frame too.
                    particles.RemoveAt(i--);
                    k = particles.Count;
                }
            }
        }

        public override void Draw()
        {
            if (particles.Count != 0)
            {
                for (int i = 0; i < particles.Count; i++)
                {
                    particles[i].Draw(texture);
                }
            }
        }

        /// <summary>
        /// Rotates by angle radians. x is saved because vector.X is overwritten before Y is
        /// computed from the old X.
        /// </summary>
        private Vector2 Rotate(Vector2 vector, double angle)
        {
            float x = vector.X;
            vector.X = x * (float)Math.Cos(angle) -
                       vector.Y * (float)Math.Sin(angle);
            vector.Y = x * (float)Math.Sin(angle) +
                       vector.Y * (float)Math.Cos(angle);

            return vector;
        }
        #endregion
    }
}
