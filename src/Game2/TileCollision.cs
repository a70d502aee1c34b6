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
        /// player is above it. A player can jump up through a platform tile, but will
        /// land on it when they fall onto it.
        /// </summary>
        Platform = 2,

        /// <summary>
        /// Marks where players come back after dying.
        /// </summary>
        RespawnPoint = 3,

        /// <summary>
        /// Tiles of this kind are lethal to touch.
        /// </summary>
        Deadly = 4,
    }
}
