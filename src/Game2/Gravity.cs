/*
 * Particle modifier that accelerates along Y: each update adds gravity times elapsed to the Y
 * velocity and leaves X unchanged.
 */
using Microsoft.Xna.Framework;
namespace Game2
{
    public class Gravity : Modifier
    {
        private float gravity = 100f;
        public Gravity(float gravity)
        {
            this.gravity = gravity;
        }

        public override void Update(Particle particle, float elapsed)
        {
            particle.Velocity = new Vector2(particle.Velocity.X,particle.Velocity.Y + gravity * elapsed);
        }
    }
}
