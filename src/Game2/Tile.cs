/*
 * Defines a map tile as a texture plus a collision kind and two flags, with fixed tile dimensions
 * of 64 by 48.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// Stores the appearance and collision behavior of a tile.
    /// </summary>
    public struct Tile
    {
        public Texture2D Texture;
        public TileCollision Collision;
        public bool RespawnUsed;
        public bool isGround;

        /// <summary>
        /// Fixed dimensions shared by every tile; Size gives the same pair as a vector.
        /// </summary>
        public const int Width = 64;
        public const int Height = 48;

        public static readonly Vector2 Size = new Vector2(Width, Height);

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision)
        {
            Texture = texture;
            Collision = collision;
            // A struct constructor must assign every field, so both flags are set explicitly;
            // RespawnUsed always starts false.
            RespawnUsed = false;
            isGround = false;
        }

        public Tile(Texture2D texture, TileCollision collision, bool special)
        {
            Texture = texture;
            Collision = collision;
            RespawnUsed = false;
            isGround = special;
        }

    }
}
