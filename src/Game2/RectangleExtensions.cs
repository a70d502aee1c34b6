namespace Game2
{
    using Microsoft.Xna.Framework;
    using System;

    /// <summary>
    /// Useful functions for rectangle and vector2
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// Gets the intersection depth.
        /// </summary>
        /// <param name="rectA">The first rect.</param>
        /// <param name="rectB">The second rect.</param>
        /// <returns>The point where the 2 rect intersects.</returns>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            // Half sizes are kept as floats so that odd widths do not lose half a pixel.
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
            {
                return Vector2.Zero;
            }

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;

            return new Vector2(depthX, depthY);
        }

        /// <summary>
        /// Gets the bottom center.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The center of the rect.</returns>
        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            // Width is divided as a float so the center stays exact for odd widths.
            return new Vector2(rect.X + rect.Width / 2.0f, rect.Bottom);
        }
    }
}
