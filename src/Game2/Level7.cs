/*
 * Runs level 7: it adds explosive barrels from the tile map, keeps players inside the playfield,
 * and starts the spider boss once the camera scrolls far enough. Update lets the base level update
 * first, then handles the spider, the camera lock and the player checks. Draw puts the background
 * and spider beneath the base level's drawing, and DrawOnTopOfPlayer adds the background lights
 * before the base overlay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Xml.Serialization;

namespace Game2
{
    class Level7 : Level
    {
        Level7Background background;

        Spider spider;
        bool bossReached;

        public Level7(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
            : base(levelId, nbOfPlayer, playingPlayers)
        {
            spider = new Spider(this);

            background = new Level7Background();

            camOrigin = new Vector2(1200, 500);
            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music7);
        }

        public override void LoadTiles(Stream fileStream)
        {
            base.LoadTiles(fileStream);

            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // Rows can be shorter than Width and there can be fewer rows than Height, so
                    // missing cells are skipped.
                    if (y < lines.Count && x < lines[y].Length)
                    {
                        char tileType = lines[y][x];
                        switch (tileType)
                        {
                            // A '0' cell adds a barrel at that tile's coordinates to the base
                            // level's explosives.
                            case '0':
                                explosives.Add(new Barrel(x, y));
                                break;
                        }
                    }
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            
            base.Update(gameTime);

            // Test win / loose conditions
            failed = true;
            bool win = false;




            // spider

            spider.Update(gameTime);
            // Triggers once: the flag keeps the spider's activation and the boss music from
            // repeating.
            if (Camera.Instance.Position.X >= 16290 && !bossReached)
            {
                
                bossReached = true;
                spider.Activate();
                SoundManagerInGame.Instance.PlayMusic(MusicInGame.Level2Boss);
            }
            if (bossReached)
            {
                // From then on, the camera's X is held at the trigger point each frame, so the
                // boss fight stays on one screen.
                Camera.Instance.Position = new Vector2(16290 , Camera.Instance.Position.Y);
            }

            // force player to stay on screen
            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null)
                {
                    // A player left of X 270 is pushed back to 270, and one below Y 1050 is
                    // killed.
                    if (playerList[i].geom.position.X < 270)
                    {
                        playerList[i].geom.position.X = 270;
                    }

                    if (playerList[i].geom.position.Y > 1050)
                    {
                        playerList[i].Kill();
                    }
                
                    // failed was set to true before this loop, so it stays set unless some present
                    // player still has life left.
                    if (playerList[i].life > 0)
                        failed = false;
                }
            }

            if (win)
            {
                GameInfo.Instance.levelCompleted = true;
            }
            
        }

        public override void Draw(GameTime gameTime)
        {
            background.Draw(gameTime);

            
            spider.Draw(gameTime);


            base.Draw(gameTime);
        }

        public override void DrawOnTopOfPlayer(GameTime gameTime)
        {
            background.DrawOnTopOfPlayer(gameTime);

            base.DrawOnTopOfPlayer(gameTime);

        }


    }

}
