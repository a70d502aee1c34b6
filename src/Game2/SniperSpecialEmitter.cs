/*
 * A particle emitter that sprays particles along one orientation. Reset sets the start point and
 * direction. While the emitter is started, Update adds a particle whenever more than one
 * millisecond has built up, which at normal frame times means one per frame. Each particle flies
 * along the orientation at a random speed below MaxRadius and is removed once its age reaches the
 * emitter's lifeTime. Draw draws the living ones.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class SniperSpecialEmitter : Emitter
    {

        /// <summary>
        /// Index of the next particle to add. It is kept equal to the particle count so AddParticle
        /// can reach the particle it just added.
        /// </summary>
        int k = 0;
        float timer;
        Vector2 orientation;
        int speed = 1;
        public SniperSpecialEmitter(Texture2D texture, Vector2 position, float lifeTime, int maxRadius)
        {
            this.texture = texture;
            this.position = position;
            this.lifeTime = lifeTime;
            this.particleCount = particleCount;
            MaxRadius = maxRadius;
            random = new Random();
        }

        public override void ChangeLifeTime(float lifeTime)
        {
            // Only particles already alive are changed; the emitter's own lifeTime, which Update
            // compares ages against, is left as is.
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
        /// Only stores the start point and direction; emission is not started here.
        /// </summary>
        public override void Reset(Vector2 position, Vector2 orientation)
        {
            this.position = position;
            this.orientation = orientation;
        }

        private float SignedAngle(Vector2 v1, Vector2 v2)
        {
            float perpDot = (v1.X * v2.Y) - (v1.Y * v2.X);
            return (float)Math.Atan2(perpDot, Vector2.Dot(v1, v2));
        }

        private void AddParticle()
        {
            // The new particle is then reached through k, which must equal its index in the list.
            particles.Add(new Particle(lifeTime, position, orientation, 0, Color.White, 1));

            particles[k].Age = 0;
            particles[k].Rotation = SignedAngle(new Vector2(1, 0), orientation);
            particles[k].Velocity = orientation;
            // The velocity is the orientation times a whole number from 0 to MaxRadius - 1, so a
            // roll of 0 leaves the particle still.
            particles[k].Velocity *= random.Next(MaxRadius);
            k++;
        }

        public override void Update(GameTime gameTime)
        {
            if (IsStarted)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timer > speed)
                {
                    AddParticle();
                    timer = 0;
                }
            }
   

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < particles.Count; i++)
            {
                if (particles[i].Age < lifeTime)
                {
                    particles[i].Update(dt, 0);
                }
                else
                {
                    // i steps back, so the element that slides into index i is updated this frame
                    // too. k is reset to keep it in line with the list.
                    particles.RemoveAt(i--);
                    k = particles.Count;
                }
            }

            // Once every particle is gone, start is cleared.
            if (particles.Count == 0)
                start = false;

            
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
    }
}
