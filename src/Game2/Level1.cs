/*
 * The first level. It adds barrels for '0' tiles on top of the base tile loading and, while the
 * controls picture is up, shows it and holds the level still until any pad presses A. Each update
 * it keeps players from going left of x = 270, kills those that fall below y = 1050, and marks the
 * level completed once a player passes 16384 minus four tile widths. The level counts as failed
 * when no player in the list has life left.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MenuGameState;

namespace Game2
{
    class Level1 : Level
    {
        Level1Background background;

        bool showControls;
        Texture2D controls;

        public Level1(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
            : base(levelId, nbOfPlayer, playingPlayers)
        {
            background = new Level1Background();
            controls = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/controls");
            // Reads the show-controls flag and then clears it, so only a Level1 built while the
            // flag was set shows the picture.
            showControls = GameInfo.Instance.showLvl1Control;
            GameInfo.Instance.showLvl1Control = false;

            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music1);
        }

        public override void LoadTiles(Stream fileStream)
        {
            base.LoadTiles(fileStream);
            // A second pass over the rows that the base loader read. The bounds check skips cells
            // beyond a short or missing row.
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    //Add explosives
                    if (y < lines.Count && x < lines[y].Length)
                    {
                        char tileType = lines[y][x];
                        switch (tileType)
                        {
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
            
            if (showControls)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (GamePad.GetState((PlayerIndex)i).IsButtonDown(Buttons.A))
                    {
                        showControls = false;
                    }
                }
                // Returning before base.Update keeps the whole level frozen while the controls are
                // shown.
                return;
            }
            base.Update(gameTime);

            
            // Starts as failed, and any listed player with life above 0 clears it. With every slot
            // null, the level stays failed.
            failed = true;
            bool completed = false;
            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null)
                {
                    if (playerList[i].geom.position.X < 270)
                    {
                        playerList[i].geom.position.X = 270;
                    }
                    else if (playerList[i].geom.position.X > (16384 - Tile.Width * 4))
                    {
                        completed = true;
                    }

                    if (playerList[i].geom.position.Y > 1050)
                    {
                        playerList[i].Kill();
                    }

                    if (playerList[i].life > 0)
                    {
                         failed = false;
                    }
                }
            }

            // Completion is only ever set here, never cleared, so it stays on after one player
            // reaches the finish.
            if (completed)
            {
                GameInfo.Instance.levelCompleted = true;
            }
       }

        public override void Draw(GameTime gameTime)
        {
            background.Draw(gameTime);
            base.Draw(gameTime);
            // The controls picture is drawn last, at the screen origin with no camera transform,
            // so it covers the level.
            if (showControls)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(controls, new Vector2(), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
