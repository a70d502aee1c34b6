/*
 * Level that adds spikes and barrels from the map text after the base loader runs and draws a
 * parallax background behind the base scene. Each update keeps players inside horizontal bounds
 * and kills any who fall too low. It also sets the failure and completion flags.
 */
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MenuGameState;

namespace Game2
{
    class Level5 : Level
    {
        private List<Pic> pics;
        private Level5Background background;

        public Level5(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
            : base(levelId, nbOfPlayer, playingPlayers)
        {
            background = new Level5Background();
            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music5);
        }

        #region tiles
        public override void LoadTiles(Stream fileStream)
        {
            base.LoadTiles(fileStream);
            pics = new List<Pic>();

            // Lister tous les pics, barels...
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // Map lines can be shorter than the level width or fewer than its height, so
                    // cells outside them are skipped.
                    if (y < lines.Count && x < lines[y].Length)
                    {
                        char tileType = lines[y][x];
                        switch (tileType)
                        {
                            // '*' cells become Pic objects and '0' cells become barrels in the
                            // base explosives list.
                            case '*': pics.Add(new Pic(x, y)); break;
                            case '0': explosives.Add(new Barrel(x, y)); break;
                        }
                    }
                }
            }
        }
        #endregion

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Assumed failed until a present player is found with life above 0.
            failed = true;
            bool level5Finished = false;
            for (int j = 0; j < 4; ++j)
            {
                if (playerList[j] != null)
                {
                    // X is held within 270..16500, and passing 16128 finishes the level. The
                    // branches are exclusive, so a player pushed back to 16500 is not counted that
                    // frame. On the next frame 16500 > 16128, so it counts.
                    if (playerList[j].geom.position.X < 270)
                    {
                        playerList[j].geom.position.X = 270;
                    }
                    else if (playerList[j].geom.position.X > 16500)
                    {
                        playerList[j].geom.position.X = 16500;
                    }
                    else if (playerList[j].geom.position.X > 16128)
                    {
                        level5Finished = true;
                    }
                    // Below Y 1050 counts as falling out of the level.
                    if (playerList[j].geom.position.Y > 1050)
                    {
                        playerList[j].Kill();
                    }

                    if (playerList[j].life > 0)
                    {
                        failed = false;
                    }
                }
            }

            if (level5Finished)
            {
                // One player past the line completes the level for everyone.
                GameInfo.Instance.levelCompleted = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            background.Draw(gameTime);
            base.Draw(gameTime);
        }
    }
}
