using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// Controls the collision detection and response behavior of a tile.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// A passable tile is one which does not hinder player motion at all.
        /// </summary>
        Passable = 0,

        /// <summary>
        /// An impassable tile is one which does not allow the player to move through
        /// it at all. It is completely solid.
        /// </summary>
        Impassable = 1,

        /// <summary>
        /// A platform tile is one which behaves like a passable tile except when the
        /// player is above it. A player can jump up through a platform as well as move
        /// past it to the left and right, but can not fall down through the top of it.
        /// </summary>
        Platform = 3,

        /// <summary>
        /// Values are explicit; 2 is not used.
        /// </summary>
        PressIntoSurface = 4,
    }

    /// <summary>
    /// Stores the appearance and collision behavior of a tile.
    /// </summary>
    public struct Tile
    {
        public Texture2D Texture;
        public TileCollision Collision;
        /// <summary>
        /// Both constructors start RespawnUsed at false.
        /// </summary>
        public bool RespawnUsed;
        public bool isGround;

        /// <summary>
        /// Tile size in world pixels. Grid cell (x, y) starts at (x*64, y*48).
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
            RespawnUsed = false;
            isGround = false;
        }

        /// <summary>
        /// special becomes isGround.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision, bool special)
        {
            Texture = texture;
            Collision = collision;
            RespawnUsed = false;
            isGround = special;
        }

    }
}
