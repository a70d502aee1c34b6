namespace Game2
{
    /// <summary>
    /// Level ids that the code checks by name.
    /// </summary>
    public enum Levels
    {
        /// <summary>
        /// The level that descends: players float down with parachutes and aim while falling.
        /// </summary>
        SUBWAY = 4,
    }
}
