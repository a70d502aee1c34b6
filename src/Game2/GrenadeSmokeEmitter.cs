/*
 * Smoke trail emitter: while started it adds at most one particle per Update, once more than 1 ms
 * has passed, at the position and orientation last given to Reset, then ages the particles and
 * removes expired ones. It clears its start flag once no particle is left. Grenade moves it along
 * the flight with Reset and stops it when the grenade bursts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Game2
{
    public class GrenadeSmokeEmitter :Emitter
    {
        /// <summary>
        /// Index of the particle AddParticle sets up; it follows particles.Count and is set back to
        /// it after each removal.
        /// </summary>
        int k;
        Vector2 orientation;
        /// <summary>
        /// Starts above speed, so the first started Update emits straight away.
        /// </summary>
        float timer=21;
        public GrenadeSmokeEmitter(Texture2D texture, Vector2 position, float lifeTime,int maxRadius)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.MaxRadius = maxRadius;
        }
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
        int speed = 1;
        /// <summary>
        /// Only stored for particles added later; particles already alive keep their motion.
        /// </summary>
        public override void Reset(Vector2 position, Vector2 orientation)
        {
            this.position = position;
            this.orientation = orientation;
        }
        void AddParticle()
        {
            // The orientation turned a quarter turn each way and negated gives two perpendicular
            // bounds; for UnitX they are (0, 1) and (0, -1).
            Vector2 orientation1 = Vector2.Normalize(-Rotate(orientation, -MathHelper.PiOver2));
            Vector2 orientation2 = Vector2.Normalize(-Rotate(orientation, MathHelper.PiOver2));
            // Scaled by 1000 because RandomVector takes integers; the unit components alone would
            // truncate to 0 or ±1.
            float x1 = orientation1.X * 1000;
            float x2 = orientation2.X* 1000;
            float y1 = orientation1.Y * 1000;
            float y2 = orientation2.Y * 1000;
            // A local direction, so every particle spreads opposite the orientation Reset set.
            Vector2 direction = -Vector2.Normalize(RandomVector((int)x1, (int)x2, (int)y1, (int)y2));
            particles.Add(new Particle(lifeTime, position, direction, random.Next(360), Color.White, 1));
            // Spin is taken in thousandths of a radian up to 2π, so it is any angle in that range.
            float twoPiInThousandths = MathHelper.TwoPi * 1000;

            particles[k].Age = 0;
            particles[k].Rotation = random.Next((int)twoPiInThousandths) / 1000f;
            particles[k].Velocity = direction;
            // Speed is a random whole number from 0 to MaxRadius - 1 along direction.
            particles[k].Velocity *= random.Next(MaxRadius);
            k++;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (IsStarted)
            {
                timer+=(float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timer>speed)
                {
                    AddParticle();
                    timer = 0;
                }
            }


            for (int i = 0; i < particles.Count; i++)
            {

                // Live particles run the modifiers and their own update; expired ones are removed,
                // with i-- so the next one is not skipped.
                if (particles[i].Age < lifeTime)
                {
                    for (int j = 0; j < modifiers.Count; j++)
                    {
                        modifiers[j].Update(particles[i], elapsed);
                    }
                    particles[i].Update(elapsed,0.2f);
                }

                else
                {
                    particles.RemoveAt(i--);
                    k = particles.Count;
                }
            }
            if (particles.Count == 0)
            {
                start = false;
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
        /// Rotates counterclockwise by angle radians in standard axes: (1, 0) by π/2 gives (0, 1).
        /// </summary>
        Vector2 Rotate(Vector2 vector,double angle)
        {
            float x = vector.X;
            vector.X = x * (float)Math.Cos(angle) - vector.Y * (float)(Math.Sin(angle));
            vector.Y = x * (float)Math.Sin(angle) + vector.Y * (float)Math.Cos(angle);
            return vector;

        }
    }
}
