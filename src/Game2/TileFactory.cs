/*
 * Turns one character of a level map into a Tile, using a separate character table for each level
 * id. LoadTile picks the table from level.levelId. Each case builds its tile through one of four
 * helpers: CreateTile loads a texture from the shared tile folder, CreateSpecialTile loads from a
 * folder named after the level id, LoadVarietyTile picks a random numbered texture, and
 * LoadStartTile places the players as a side effect. Any character or level id with no matching
 * case falls through to an empty, passable tile with no texture. GetBounds converts tile
 * coordinates into a world rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    public class TileFactory
    {
        /// <summary>
        /// The level supplies levelId for choosing the table and texture folder, and receives the
        /// CreatePlayers call from LoadStartTile.
        /// </summary>
        private Level level;
        /// <summary>
        /// LoadVarietyTile is the only user of this generator. Each factory creates its own.
        /// </summary>
        Random random;

        public TileFactory(Level level)
        {
            this.level = level;
            this.random = new Random();
        }

        /// <summary>
        /// The x and y values are used only for start tiles, where they are passed unchanged into a
        /// Vector2 for CreatePlayers. Every return path yields a new Tile object, and no tiles are
        /// shared between cells.
        /// </summary>
        public Tile LoadTile(char tileVisual, int x, int y)
        {
            // Levels 1, 2, 5 and 6 each have their own table. Levels 3 and 4 share one, and levels
            // 7 and 8 share another. Any other id skips every branch and reaches the fallback at
            // the end.
            if (level.levelId == 1)
            {
                #region Level 1
                switch (tileVisual)
                {
                    // Blank space
                    case '.':
                        // A null texture with Passable collision, the same result as the fallback,
                        // so nothing is loaded for empty cells.
                        return new Tile(null, TileCollision.Passable);
                    // 1 - Starting Point
                    case '1':
                        // The start cell creates the players and then behaves like an empty
                        // passable cell.
                        return LoadStartTile(x, y);
                    // Invisible block
                    case '%':
                        // Loads the shared "invisible" texture and blocks movement.
                        return CreateTile("invisible", TileCollision.Impassable);
                    // @ - Respawn Point
                    case '@':
                        // Respawn cells use a collision type of their own, so collision code can
                        // tell them apart from walls and empty space.
                        return CreateTile("RespawnPoint", TileCollision.RespawnPoint);
                    // From here on, each level-1 character maps to a texture name under
                    // Sprites/Tiles/1/, and all of these tiles are Impassable. The name is used
                    // exactly as written in the path.
                    case 'Q':
                        return CreateSpecialTile("1", TileCollision.Impassable);
                    case 'W':
                        return CreateSpecialTile("2_3", TileCollision.Impassable);
                    case 'E':
                        return CreateSpecialTile("4", TileCollision.Impassable);
                    case 'R':
                        return CreateSpecialTile("5_7", TileCollision.Impassable);
                    case 'T':
                        return CreateSpecialTile("6", TileCollision.Impassable);
                    case 'Y':
                        return CreateSpecialTile("8", TileCollision.Impassable);
                    case 'U':
                        return CreateSpecialTile("9", TileCollision.Impassable);
                    case 'I':
                        return CreateSpecialTile("10", TileCollision.Impassable);
                    case 'O':
                        return CreateSpecialTile("11", TileCollision.Impassable);
                    case 'P':
                        return CreateSpecialTile("12", TileCollision.Impassable);
                    case 'A':
                        return CreateSpecialTile("13", TileCollision.Impassable);
                    case 'S':
                        return CreateSpecialTile("14", TileCollision.Impassable);
                    case 'D':
                        return CreateSpecialTile("15", TileCollision.Impassable);
                    case 'F':
                        return CreateSpecialTile("16", TileCollision.Impassable);
                    case 'G':
                        return CreateSpecialTile("17", TileCollision.Impassable);
                    case 'H':
                        return CreateSpecialTile("18", TileCollision.Impassable);
                    case 'J':
                        return CreateSpecialTile("19", TileCollision.Impassable);
                    case 'K':
                        return CreateSpecialTile("21", TileCollision.Impassable);
                    case 'L':
                        return CreateSpecialTile("22", TileCollision.Impassable);
                    case 'Z':
                        return CreateSpecialTile("23", TileCollision.Impassable);
                    // The table is not in name order: 'X' maps to 25 and 'C' to 24. Map files must
                    // follow these exact pairs.
                    case 'X':
                        return CreateSpecialTile("25", TileCollision.Impassable);
                    case 'C':
                        return CreateSpecialTile("24", TileCollision.Impassable);
                    case 'V':
                        // Names containing underscores, such as "26_27", are ordinary texture
                        // names, and each loads a single texture.
                        return CreateSpecialTile("26_27", TileCollision.Impassable);
                    case 'B':
                        return CreateSpecialTile("28_30_33", TileCollision.Impassable);
                    case 'N':
                        return CreateSpecialTile("29", TileCollision.Impassable);
                    case 'M':
                        return CreateSpecialTile("31", TileCollision.Impassable);
                    // Lower-case letters continue the level-1 table after the upper-case ones run
                    // out. The same characters mean different textures in other levels.
                    case 'q':
                        return CreateSpecialTile("32", TileCollision.Impassable);
                    case 'w':
                        return CreateSpecialTile("34", TileCollision.Impassable);
                    case 'e':
                        return CreateSpecialTile("35", TileCollision.Impassable);
                    case 'r':
                        return CreateSpecialTile("38", TileCollision.Impassable);
                    case 't':
                        return CreateSpecialTile("36", TileCollision.Impassable);
                    case 'y':
                        return CreateSpecialTile("37", TileCollision.Impassable);
                }
                #endregion
            }
            else if (level.levelId == 2)
            {
                #region Level 2
                switch (tileVisual)
                {
                    // Blank space
                    case '.':
                        return new Tile(null, TileCollision.Passable);
                    // 1 - Starting Point
                    case '1':
                        return LoadStartTile(x, y);
                    // Invisible block
                    case '%':
                        return CreateTile("invisible", TileCollision.Impassable);
                    // @ - Respawn Point
                    case '@':
                        return CreateTile("RespawnPoint", TileCollision.RespawnPoint);
                    // Level 2 uses lower-case letters a to z for textures under Sprites/Tiles/2/.
                    // Because each level has its own switch, a character such as 'a' here has
                    // nothing to do with the level-1 mapping.
                    case 'a':
                        return CreateSpecialTile("1", TileCollision.Impassable);
                    case 'b':
                        return CreateSpecialTile("2_3", TileCollision.Impassable);
                    // c - platform
                    case 'c':
                        // Although labelled a platform, this tile is created Impassable, like the
                        // others in this table, not with TileCollision.Platform.
                        return CreateSpecialTile("4", TileCollision.Impassable);
                    case 'd':
                        return CreateSpecialTile("5", TileCollision.Impassable);
                    case 'e':
                        return CreateSpecialTile("6", TileCollision.Impassable);
                    case 'f':
                        return CreateSpecialTile("7", TileCollision.Impassable);
                    case 'g':
                        return CreateSpecialTile("8", TileCollision.Impassable);
                    case 'h':
                        return CreateSpecialTile("9", TileCollision.Impassable);
                    case 'i':
                        return CreateSpecialTile("10", TileCollision.Impassable);
                    case 'j':
                        return CreateSpecialTile("11", TileCollision.Impassable);
                    case 'k':
                        return CreateSpecialTile("12", TileCollision.Impassable);
                    case 'l':
                        return CreateSpecialTile("13", TileCollision.Impassable);
                    case 'm':
                        return CreateSpecialTile("14", TileCollision.Impassable);
                    case 'n':
                        return CreateSpecialTile("15", TileCollision.Impassable);
                    case 'o':
                        return CreateSpecialTile("16", TileCollision.Impassable);
                    case 'p':
                        return CreateSpecialTile("17", TileCollision.Impassable);
                    case 'q':
                        return CreateSpecialTile("18", TileCollision.Impassable);
                    case 'r':
                        return CreateSpecialTile("19", TileCollision.Impassable);
                    // Here 's' maps to 21 and 't' to 20, out of name order.
                    case 's':
                        return CreateSpecialTile("21", TileCollision.Impassable);
                    case 't':
                        return CreateSpecialTile("20", TileCollision.Impassable);
                    case 'u':
                        return CreateSpecialTile("22", TileCollision.Impassable);
                    case 'v':
                        return CreateSpecialTile("23", TileCollision.Impassable);
                    case 'w':
                        return CreateSpecialTile("24", TileCollision.Impassable);
                    case 'x':
                        return CreateSpecialTile("25", TileCollision.Impassable);
                    case 'y':
                        return CreateSpecialTile("26", TileCollision.Impassable);
                    // 'z' jumps to texture 37. Level-2 textures between 26 and 37 are not reached
                    // by this table.
                    case 'z':
                        return CreateSpecialTile("37", TileCollision.Impassable);
                }
                #endregion
            }
            else if (level.levelId == 3 || level.levelId == 4)
            {
                #region Level 3 and 4
                // Levels 3 and 4 have no '.' case, but a blank cell still ends up empty and
                // passable through the fallback at the end.
                switch (tileVisual)
                {
                    // 1 - Starting Point
                    case '1':
                        return LoadStartTile(x, y);
                    // + - grass
                    case '+':
                        // Grass cells use Deadly collision rather than Impassable.
                        return CreateTile("grass", TileCollision.Deadly);
                    // Invisible block
                    case '%':
                        return CreateTile("invisible", TileCollision.Impassable);
                    // @ - Respawn Point
                    case '@':
                        return CreateTile("RespawnPoint", TileCollision.RespawnPoint);
                }
                #endregion
            }
            else if (level.levelId == 5)
            {
                #region Level 5
                switch (tileVisual)
                {
                    // Blank space
                    case '.':
                        return new Tile(null, TileCollision.Passable);
                    // 1 - Starting Point
                    case '1':
                        return LoadStartTile(x, y);
                    // Invisible block
                    case '%':
                        return CreateTile("invisible", TileCollision.Impassable);
                    // @ - Respawn Point
                    case '@':
                        return CreateTile("RespawnPoint", TileCollision.RespawnPoint);
                    // Level 5 adds '$' for texture "0" and then uses lower- and upper-case letters
                    // under Sprites/Tiles/5/.
                    case '$':
                        return CreateSpecialTile("0", TileCollision.Impassable);
                    case 'a':
                        return CreateSpecialTile("1", TileCollision.Impassable);
                    case 'b':
                        return CreateSpecialTile("2", TileCollision.Impassable);
                    case 'c':
                        return CreateSpecialTile("3", TileCollision.Impassable);
                    case 'd':
                        return CreateSpecialTile("4", TileCollision.Impassable);
                    case 'e':
                        return CreateSpecialTile("5", TileCollision.Impassable);
                    case 'f':
                        return CreateSpecialTile("6", TileCollision.Impassable);
                    case 'g':
                        return CreateSpecialTile("7", TileCollision.Impassable);
                    case 'h':
                        return CreateSpecialTile("8", TileCollision.Impassable);
                    case 'i':
                        return CreateSpecialTile("9", TileCollision.Impassable);
                    case 'j':
                        return CreateSpecialTile("10_13", TileCollision.Impassable);
                    case 'k':
                        return CreateSpecialTile("11", TileCollision.Impassable);
                    case 'l':
                        return CreateSpecialTile("12", TileCollision.Impassable);
                    case 'm':
                        return CreateSpecialTile("14", TileCollision.Impassable);
                    case 'n':
                        return CreateSpecialTile("15", TileCollision.Impassable);
                    case 'o':
                        return CreateSpecialTile("16", TileCollision.Impassable);
                    case 'p':
                        return CreateSpecialTile("17", TileCollision.Impassable);
                    case 'q':
                        return CreateSpecialTile("18", TileCollision.Impassable);
                    case 'r':
                        return CreateSpecialTile("19", TileCollision.Impassable);
                    case 's':
                        return CreateSpecialTile("20", TileCollision.Impassable);
                    // This is the one passable special tile in level 5: it is drawn but does not
                    // block movement.
                    case 't':
                        return CreateSpecialTile("21", TileCollision.Passable);
                    case 'u':
                        return CreateSpecialTile("22", TileCollision.Impassable);
                    case 'v':
                        return CreateSpecialTile("23", TileCollision.Impassable);
                    case 'w':
                        return CreateSpecialTile("24", TileCollision.Impassable);
                    case 'x':
                        return CreateSpecialTile("25", TileCollision.Impassable);
                    case 'y':
                        return CreateSpecialTile("26", TileCollision.Impassable);
                    case 'z':
                        // Combined names such as "27_28_30_31" load one texture, while 'B'
                        // separately loads "30".
                        return CreateSpecialTile("27_28_30_31", TileCollision.Impassable);
                    case 'A':
                        return CreateSpecialTile("29", TileCollision.Impassable);
                    case 'B':
                        return CreateSpecialTile("30", TileCollision.Impassable);
                    case 'C':
                        return CreateSpecialTile("31_32_33_35", TileCollision.Impassable);
                    case 'D':
                        return CreateSpecialTile("34", TileCollision.Impassable);
                    // From 'E' onward the numbers are out of order (37, 46, 38, 39, 40, 45, 41,
                    // 47, 48), so map files must use this exact table.
                    case 'E':
                        return CreateSpecialTile("37", TileCollision.Impassable);
                    case 'F':
                        return CreateSpecialTile("46", TileCollision.Impassable);
                    case 'G':
                        return CreateSpecialTile("38", TileCollision.Impassable);
                    case 'H':
                        return CreateSpecialTile("39", TileCollision.Impassable);
                    case 'I':
                        return CreateSpecialTile("40", TileCollision.Impassable);
                    case 'J':
                        return CreateSpecialTile("45", TileCollision.Impassable);
                    case 'K':
                        return CreateSpecialTile("41", TileCollision.Impassable);
                    case 'L':
                        return CreateSpecialTile("47", TileCollision.Impassable);
                    case 'M':
                        return CreateSpecialTile("48", TileCollision.Impassable);
                }
                #endregion
            }
            else if (level.levelId == 6)
            {
                #region Level 6
                // Level 6 mostly repeats the level-5 layout up to 'r', then diverges. After the
                // letters, punctuation characters continue the numbering.
                switch (tileVisual)
                {
                    // Blank space
                    case '.':
                        return new Tile(null, TileCollision.Passable);
                    // 1 - Starting Point
                    case '1':
                        return LoadStartTile(x, y);
                    // Invisible block
                    case '%':
                        return CreateTile("invisible", TileCollision.Impassable);
                    // @ - Respawn Point
                    case '@':
                        return CreateTile("RespawnPoint", TileCollision.RespawnPoint);
                    case '$':
                        return CreateSpecialTile("0", TileCollision.Impassable);
                    case 'a':
                        return CreateSpecialTile("1", TileCollision.Impassable);
                    case 'b':
                        return CreateSpecialTile("2", TileCollision.Impassable);
                    case 'c':
                        return CreateSpecialTile("3", TileCollision.Impassable);
                    case 'd':
                        return CreateSpecialTile("4", TileCollision.Impassable);
                    case 'e':
                        return CreateSpecialTile("5", TileCollision.Impassable);
                    case 'f':
                        return CreateSpecialTile("6", TileCollision.Impassable);
                    case 'g':
                        return CreateSpecialTile("7", TileCollision.Impassable);
                    case 'h':
                        return CreateSpecialTile("8", TileCollision.Impassable);
                    case 'i':
                        return CreateSpecialTile("9", TileCollision.Impassable);
                    case 'j':
                        return CreateSpecialTile("10_13", TileCollision.Impassable);
                    case 'k':
                        return CreateSpecialTile("11", TileCollision.Impassable);
                    case 'l':
                        return CreateSpecialTile("12", TileCollision.Impassable);
                    case 'm':
                        return CreateSpecialTile("14", TileCollision.Impassable);
                    case 'n':
                        return CreateSpecialTile("15", TileCollision.Impassable);
                    case 'o':
                        return CreateSpecialTile("16", TileCollision.Impassable);
                    case 'p':
                        return CreateSpecialTile("17", TileCollision.Impassable);
                    case 'q':
                        return CreateSpecialTile("18", TileCollision.Impassable);
                    case 'r':
                        return CreateSpecialTile("19", TileCollision.Impassable);
                    case 's':
                        return CreateSpecialTile("21", TileCollision.Impassable);
                    case 't':
                        return CreateSpecialTile("22", TileCollision.Impassable);
                    case 'u':
                        return CreateSpecialTile("23", TileCollision.Impassable);
                    case 'v':
                        return CreateSpecialTile("24", TileCollision.Impassable);
                    // "25_28_29" is a single texture, while 'z' and 'A' also load "28" and "29" on
                    // their own.
                    case 'w':
                        return CreateSpecialTile("25_28_29", TileCollision.Impassable);
                    case 'x':
                        return CreateSpecialTile("26", TileCollision.Impassable);
                    case 'y':
                        return CreateSpecialTile("27", TileCollision.Impassable);
                    case 'z':
                        return CreateSpecialTile("28", TileCollision.Impassable);
                    case 'A':
                        return CreateSpecialTile("29", TileCollision.Impassable);
                    case 'B':
                        return CreateSpecialTile("30", TileCollision.Impassable);
                    case 'C':
                        return CreateSpecialTile("31", TileCollision.Impassable);
                    case 'D':
                        return CreateSpecialTile("32", TileCollision.Impassable);
                    case 'E':
                        return CreateSpecialTile("33", TileCollision.Impassable);
                    case 'F':
                        return CreateSpecialTile("34", TileCollision.Impassable);
                    case 'G':
                        return CreateSpecialTile("35", TileCollision.Impassable);
                    case 'H':
                        return CreateSpecialTile("36", TileCollision.Impassable);
                    case 'I':
                        return CreateSpecialTile("37", TileCollision.Impassable);
                    case 'J':
                        return CreateSpecialTile("38", TileCollision.Impassable);
                    case 'K':
                        return CreateSpecialTile("39", TileCollision.Impassable);
                    case 'L':
                        return CreateSpecialTile("40", TileCollision.Impassable);
                    case 'M':
                        return CreateSpecialTile("41", TileCollision.Impassable);
                    case 'N':
                        return CreateSpecialTile("42", TileCollision.Impassable);
                    case 'O':
                        return CreateSpecialTile("43", TileCollision.Impassable);
                    case 'P':
                        return CreateSpecialTile("44", TileCollision.Impassable);
                    case 'Q':
                        return CreateSpecialTile("45", TileCollision.Impassable);
                    case 'R':
                        return CreateSpecialTile("46", TileCollision.Impassable);
                    case 'S':
                        return CreateSpecialTile("47", TileCollision.Impassable);
                    case 'T':
                        return CreateSpecialTile("48", TileCollision.Impassable);
                    case 'U':
                        return CreateSpecialTile("49", TileCollision.Impassable);
                    case 'V':
                        return CreateSpecialTile("50", TileCollision.Impassable);
                    case 'W':
                        return CreateSpecialTile("51", TileCollision.Impassable);
                    case 'X':
                        return CreateSpecialTile("52", TileCollision.Impassable);
                    case 'Y':
                        return CreateSpecialTile("53", TileCollision.Impassable);
                    case 'Z':
                        return CreateSpecialTile("54", TileCollision.Impassable);
                    // Once all letters are used up, punctuation characters carry textures 55 to
                    // 67. A map file containing these characters only has a meaning here in level
                    // 6.
                    case ')':
                        return CreateSpecialTile("55", TileCollision.Impassable);
                    case '(':
                        return CreateSpecialTile("56", TileCollision.Impassable);
                    case '[':
                        return CreateSpecialTile("57", TileCollision.Impassable);
                    case ']':
                        return CreateSpecialTile("58", TileCollision.Impassable);
                    case '{':
                        return CreateSpecialTile("59", TileCollision.Impassable);
                    case '}':
                        return CreateSpecialTile("60", TileCollision.Impassable);
                    case ':':
                        return CreateSpecialTile("61_62_63", TileCollision.Impassable);
                    case ',':
                        return CreateSpecialTile("65", TileCollision.Impassable);
                    // Like 't' in level 5, this special tile is drawn but remains passable.
                    case '<':
                        return CreateSpecialTile("67", TileCollision.Passable);
                }
                #endregion
            }
            else if (level.levelId == 7 || level.levelId == 8)
            {
                #region Level 7 and 8
                switch (tileVisual)
                {
                    // Blank space
                    case '.':
                        // Levels 7 and 8 use only shared textures from Sprites/Tiles/, with no
                        // per-level folder.
                        return new Tile(null, TileCollision.Passable);
                    // + - grass
                    case '+':
                        return CreateTile("grass", TileCollision.Deadly);
                    // 1 - Starting Point
                    case '1':
                        return LoadStartTile(x, y);
                    // Invisible block
                    case '%':
                        return CreateTile("invisible", TileCollision.Impassable);
                    // Platform
                    case '$':
                        // This reuses the invisible texture but gives it Platform collision
                        // instead of Impassable, so it behaves differently from '%' while looking
                        // the same.
                        return CreateTile("invisible", TileCollision.Platform);
                    // @ - Respawn Point
                    case '@':
                        return CreateTile("RespawnPoint", TileCollision.RespawnPoint);
                    // # - Varying tile
                    case '#':
                        // Each '#' cell picks one of six BlockA textures at random, so the same
                        // map looks different on each load.
                        return LoadVarietyTile("BlockA", 6, TileCollision.Impassable);
                }
                #endregion
            }
            // This is reached for unknown characters and for level ids with no table. It returns
            // an empty passable tile and does not report an error.
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads from the shared tile folder; for example, "grass" becomes "Sprites/Tiles/grass".
        /// </summary>
        private Tile CreateTile(string name, TileCollision collision)
        {
            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Tiles/"+name);
            return new Tile(texture, collision);
        }

        private Tile CreateSpecialTile(string name, TileCollision collision)
        {
            // The path includes the level id, so with levelId 5 and name "27_28_30_31" the path is
            // "Sprites/Tiles/5/27_28_30_31".
            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Tiles/" + level.levelId.ToString() + "/" + name);
            // Unlike CreateTile, this passes true as the third Tile argument, so special tiles are
            // constructed differently from shared ones.
            return new Tile(texture, collision, true);
        }

        private Tile LoadVarietyTile(String baseName, int variationCount, TileCollision collision)
        {
            // Choose a random one.
            int index = random.Next(variationCount);
            // random.Next(6) returns 0 to 5, so the name is BlockA0 through BlockA5, loaded
            // through CreateTile from the shared folder.
            return CreateTile(baseName + index, collision);
        }

        /// <summary>
        /// Instantiates a player and puts it in the level.
        /// </summary>
        private Tile LoadStartTile(int x, int y)
        {

            // This is a side effect of tile loading: each '1' in the map calls CreatePlayers again
            // at that cell's x and y.
            level.CreatePlayers(new Vector2(x, y));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            // The rectangle is the cell's column and row times the tile size. For x = 3 and y = 2,
            // it starts at (3 * Tile.Width, 2 * Tile.Height) and is one tile wide and high.
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }
    }
}
