/*
 * Pairs two integers, geom1 and geom2, which the constructor sets together.
 */
namespace Game2
{
    struct Collision
    {
        public int geom1;
        public int geom2;

        public Collision(int geom1, int geom2)
        {
            this.geom1 = geom1;
            this.geom2 = geom2;
        }
    }
}
