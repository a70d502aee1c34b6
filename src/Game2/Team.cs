namespace Game2
{
    /// <summary>
    /// Geoms of one team never collide. Bullets use team 0 and enemies team 2.
    /// </summary>
    public static class Team
    {
        /// <summary>
        /// A geom that no one gave a team collides with every team.
        /// </summary>
        public const int None = -1;
        public const int Player = 1;
        public const int Neutral = 9;
    }
}
