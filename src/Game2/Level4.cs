/*
 * Runs a level that ends when the camera moves down past Y 11940. The camera follows the average
 * position of live players and is never allowed above Y 523. On top of the base tile loader, the
 * character '0' adds a barrel. Players are held within 474 units above or below the camera centre,
 * and one that drops below that band while airborne is killed. The background is drawn beneath the
 * base level and again over the players.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace Game2
{
    class Level4 : Level
    {
        Level4Background background;

        public Level4(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
            : base(levelId, nbOfPlayer, playingPlayers)
        {
            background = new Level4Background();

            // Starting camera spot; the first Update raises its Y to 523.
            Camera.Instance.Position = new Vector2(1000,400);

            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music4);
        }

        public override void LoadTiles(Stream fileStream)
        {
            base.LoadTiles(fileStream);

            for (int y = 0; y < Height; ++y)
                for (int x = 0; x < Width; ++x)
                {
                    // Skips cells past the end of short or missing lines, so ragged map rows do
                    // not index out of range.
                    if (y < lines.Count && x < lines[y].Length)
                    {
                        char tileType = lines[y][x];

                        switch (tileType)
                        {
                            // Barrel.
                            case '0':
                                {
                                    explosives.Add(new Barrel(x, y));

                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                        }
                    }
                }

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // failed starts true each frame and is cleared by any present player with life left,
            // so it stays true only when none remain.
            failed = true;
            bool levelFinished = false;

            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null && playerList[i].life > 0)
                    failed = false;
            }

            // Clamps the camera so it never shows the area above Y 523.
            if (Camera.Instance.Position.Y < 523)
                Camera.Instance.Position = new Vector2(Camera.Instance.Position.X, 523);

            if (Camera.Instance.Position.Y > 11940)
                levelFinished = true;

            if (levelFinished)
                GameInfo.Instance.levelCompleted = true;
        }

        public override void UpdateCamera(GameTime gameTime)
        {
            int nbOfAlivePlayers = 0;
            Vector2 averagePosition = Vector2.Zero;

            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null && playerList[i].Active && playerList[i].IsAlive)
                {
                    averagePosition += playerList[i].geom.position;
                    nbOfAlivePlayers++;
                }
            }

            // With no live, active player the camera stays where it was, avoiding a division by
            // zero.
            if (nbOfAlivePlayers != 0)
            {
                averagePosition /= nbOfAlivePlayers;
                Camera.Instance.Update(gameTime, averagePosition);
            }
        }

        public override void KeepPlayersInsideViewport()
        {
            base.KeepPlayersInsideViewport();

            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null && playerList[i].Active && playerList[i].IsAlive)
                {
                    // Below the band, grounded players are pushed back to its edge while airborne
                    // ones have their life set to 0, so falling out the bottom kills; above the
                    // band players are only pushed back.
                    if (playerList[i].geom.position.Y > Camera.Instance.Position.Y + 474)
                    {
                        if (playerList[i].IsOnGround)
                            playerList[i].geom.position.Y = Camera.Instance.Position.Y + 474;
                        else
                            playerList[i].life = 0;
                    }
                    else if (playerList[i].geom.position.Y < Camera.Instance.Position.Y - 474)
                        playerList[i].geom.position.Y = Camera.Instance.Position.Y - 474;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // The background goes first so the base level's content appears over it.
            background.Draw(gameTime);

            base.Draw(gameTime);
        }

        public override void DrawOnTopOfPlayer(GameTime gameTime)
        {
            background.DrawOnTopOfPlayer(gameTime);

            base.DrawOnTopOfPlayer(gameTime);
        }
    }
}
