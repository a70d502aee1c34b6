#region Using Statements


#endregion Using Statements

namespace Game2
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The entry point.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        private static void Main(string[] args)
        {
            // The using block disposes the game and its graphics resources when Run returns.
            using (MenuGameState.Game1 game = new MenuGameState.Game1())
            {
                game.Run();
            }
        }
    }
}
