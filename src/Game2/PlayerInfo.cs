using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// What GameInfo keeps of one player between frames and between levels.
    /// </summary>
    public class PlayerInfo
    {
        public bool initialized;
        public bool active;
        public bool alive;
        public Vector2 position;
        public int life;
        public float maxLife;

        public int points;
        /// <summary>
        /// Points at the start of the level, given back when the level fails.
        /// </summary>
        public int lastPoints;
        /// <summary>
        /// Upgrade points still to spend on the level-up screen.
        /// </summary>
        public int pointsLeft;

        public int firePower;
        public int lifePower;
        public int specialPower;

        public Special special;
        public bool specialReady;
        public float specialReloadPercent;
    }
}
