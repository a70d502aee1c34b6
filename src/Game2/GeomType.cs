/*
 * Names the two shapes a collision geom can be built with.
 */
namespace Game2
{
    public enum GeomType
    {
        Rectangle,
        Circle
    }
}
