/*
 * Level that adds electric wires, barrels and a boss head on top of the shared Level logic.
 * LoadTiles first lets the base class read the map, then scans the same text lines for this
 * level's extra symbols. Each frame, Update advances the base level, the wires and the head, keeps
 * players inside the left edge, and kills any player who falls too low. It also locks the camera
 * once it reaches the boss area. Draw places the background, wires and head beneath everything the
 * base class draws.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;


namespace Game2
{
    class Level8 : Level
    {
        List<ElectricWire> electricWires;
        Level8Background background;
        /// <summary>
        /// Set the first time the camera reaches X 17284; it keeps the head from being activated
        /// twice and holds the camera there afterwards.
        /// </summary>
        bool bossReached;
        Head head;

        public Level8(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers) : base(levelId, nbOfPlayer, playingPlayers)
        {
            background = new Level8Background();

            camOrigin = new Vector2(1200f, 500f);

            head = new Head(this);

            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music8);
        }

        public override void LoadTiles(Stream fileStream)
        {
            // Must run first, because the scan below reads lines, Width and Height after the base
            // call and adds to explosives.
            base.LoadTiles(fileStream);

            electricWires = new List<ElectricWire>();
			
			for (int y = 0; y < Height; ++y)
			{
				for (int x = 0; x < Width; ++x)
				{
					// Skips cells past the end of a short row or below the last text row instead
					// of indexing outside the text.
					if (y < lines.Count && x < lines[y].Length)
					{
						char positionCaractere = lines[y][x];
						switch (positionCaractere)
						{
							// This symbol is listed but does nothing. '0' adds a barrel, and '(',
							// ')' and '&' add wires with the values 1, 3 and 4.
							case '\'':
								break;

							case '0':
								explosives.Add(new Barrel(x, y));
								break;

							case '(':
								electricWires.Add(new ElectricWire(x, y, 1, this));
								break;

							case ')':
								electricWires.Add(new ElectricWire(x, y, 3, this));
								break;

							case '&' :
								electricWires.Add(new ElectricWire(x, y, 4, this));
								break;
						}
					}
				}
			}            
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            for(int i = 0; i < electricWires.Count; i++)
            {
                electricWires[i].Update(gameTime);
            }

            head.Update(gameTime);

            //Failed
            failed = true;
            bool completed = false;
            // failed starts true and is cleared by any player slot with life above zero. Slots 0
            // to 3 are read, so playerList needs four entries; null slots are skipped.
            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null)
                {
                    // An X below 270 is pushed back to 270 as a left wall, and a Y past 1050 kills
                    // the player.
                    if (playerList[i].geom.position.X < 270)
                        playerList[i].geom.position.X = 270;

                    if (playerList[i].geom.position.Y > 1050)
                        playerList[i].Kill();

                    if (playerList[i].life > 0)
                        failed = false;
                }
            }

            // On the first frame at or past X 17284, the head is activated. From then on, the
            // camera's X is pinned every frame while Y stays free.
            if (Camera.Instance.Position.X >= 17284 && bossReached == false)
            {
                bossReached = true;
                head.Activate();
            }
            if (bossReached)
            {
                Camera.Instance.Position = new Vector2(17284, Camera.Instance.Position.Y);
            }


			if (completed)
			{
                GameInfo.Instance.levelCompleted = true;
			}

        }

        public override void Draw(GameTime gameTime)
        {
            // The background is drawn first and base.Draw last, so the base level's drawing lands
            // on top of the wires and the head.
            background.Draw(gameTime);

            for (int i = 0; i < electricWires.Count; i++)
            {
                electricWires[i].Draw(gameTime);
            }

            head.Draw(gameTime);

            base.Draw(gameTime);
        }

        public override void DrawOnTopOfPlayer(GameTime gameTime)
        {
            base.DrawOnTopOfPlayer(gameTime);

            head.DrawOnTopOfPlayer(gameTime);
        }
    }
}
