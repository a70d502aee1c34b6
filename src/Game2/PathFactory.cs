using System.IO;
using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// Where the game finds the chosen difficulty and the level maps.
    /// </summary>
    public static class PathFactory
    {
        /// <summary>
        /// The difficulty chosen on the difficulty screen, 1 to 3.
        /// </summary>
        public static int GetDifficulty()
        {
            return GameInfo.Instance.difficulty;
        }

        /// <summary>
        /// Opens the map of a level, shipped as Content/Levels/{levelId}.txt.
        /// </summary>
        public static Stream GetFileStream(int levelId)
        {
            return TitleContainer.OpenStream("Content/Levels/" + levelId + ".txt");
        }
    }
}
