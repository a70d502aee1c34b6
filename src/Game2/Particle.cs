using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// One particle of an emitter: it ages, moves by its velocity and turns. It draws on the shared
    /// SpriteBatch, so it must be drawn between ParticleManager's Begin and End.
    /// </summary>
    public class Particle
    {
        float age;
        float lifeTime;
        Vector2 position;
        Vector2 velocity;
        float rotation;
        Color color;
        float scale;

        public Particle(float lifeTime, Vector2 position, Vector2 velocity, float rotation, Color color, float scale)
        {
            this.lifeTime = lifeTime;
            this.position = position;
            this.velocity = velocity;
            this.rotation = rotation;
            this.color = color;
            this.scale = scale;
        }

        /// <summary>
        /// Seconds since the particle was made or last reset.
        /// </summary>
        public float Age
        {
            get { return age; }
            set { age = value; }
        }

        public float LifeTime
        {
            get { return lifeTime; }
            set { lifeTime = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Pixels per second.
        /// </summary>
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public void Update(float elapsedSeconds, float rotationSpeed)
        {
            age += elapsedSeconds;
            position += velocity * elapsedSeconds;
            rotation += rotationSpeed * elapsedSeconds;
        }

        public void Draw(Texture2D texture)
        {
            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, position, null, color, rotation, origin, scale,
                SpriteEffects.None, 0);
        }
    }
}
