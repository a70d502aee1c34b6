/*
 * Turns a one-character level code into a new enemy of the matching type, placed at the given
 * coordinates in the factory's level.
 */
using Game2;
using Microsoft.Xna.Framework;
namespace Game2
{
    class EnemyFactory
    {
        private Level level;
        /* constructors */
        public EnemyFactory(Level level)
        {
            this.level = level;
        }
        /* methods */
        public Enemy LoadEnemy(char type, int x, int y)
        {
            switch (type)
            {
                case '2':
                    return new EnemySniper(level, x, y);
                case '3':
                    return new EnemyRunner(level, x, y);
                case '4':
                    return new EnemyGunner(level, x, y);
                case '6':
                    return new Artillery(level, x, y);
                case '7': 
                    return new EnemyFlyer(level, x, y);
            }
            // Any other character yields null, so callers must check the result before using it.
            return null;
        }
    }
}
