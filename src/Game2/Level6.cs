/*
 * Level built like Level5, with spikes and barrels from the map and the same background, plus a
 * tank boss. When the camera first reaches x = 18361, the tank intro and boss music start. From
 * then on the camera X is pinned each update, holding the view on the arena. The tank updates
 * every frame and draws through the enemy and on-top-of-player hooks.
 */
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MenuGameState;

namespace Game2
{
    class Level6 : Level
    {
        private Level5Background background;
        private List<Pic> pics;

        private bool bossReached = false;

        private Tank tank;

        public Level6(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
            : base(levelId, nbOfPlayer, playingPlayers)
        {
            background = new Level5Background();
            camOrigin = new Vector2(1600 - 400, 600);
            tank = new Tank(this);
            // LoadContent runs here, before any Update or Draw reaches the tank.
            tank.LoadContent();
            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music6);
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
                    if (y < lines.Count && x < lines[y].Length)
                    {
                        char tileType = lines[y][x];
                        switch (tileType)
                        {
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

            // bossReached makes this trigger fire once, so StartIntro and the music change are not
            // repeated.
            if (Camera.Instance.Position.X >= 18361 && !bossReached)
            {
                bossReached = true;
                tank.StartIntro();
                SoundManagerInGame.Instance.PlayMusic(MusicInGame.Level6Boss);
            }

            if (bossReached)
            {
                // Pinned at 18360, one below the trigger, after base.Update; bossReached keeps the
                // check above from firing again.
                Camera.Instance.Position = new Vector2(18361 - 1, Camera.Instance.Position.Y);
            }

            tank.Update(gameTime);

            // failed stays true unless at least one present player has life above 0.
            failed = true;
            bool level6Finished = false;
            for (int j = 0; j < 4; ++j)
            {
                if (playerList[j] != null)
                {
                    // Only the left edge is clamped in this level; a fall below Y 1050 still kills
                    // the player.
                    if (playerList[j].geom.position.X < 270)
                    {
                        playerList[j].geom.position.X = 270;
                    }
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

            if (level6Finished)
            {
                GameInfo.Instance.levelCompleted = true;
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            background.Draw(gameTime);
            base.Draw(gameTime);
        }

        public override void DrawEnemies(GameTime gameTime)
        {
            base.DrawEnemies(gameTime);
            tank.Draw(gameTime);
        }

        public override void DrawOnTopOfPlayer(GameTime gameTime)
        {
            base.DrawOnTopOfPlayer(gameTime);
            tank.DrawOnTopOfPlayer(gameTime);
        }
    }
}
