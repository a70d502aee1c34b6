/*
 * A level whose tile map also holds barrels ('0'), bridge triggers ('?') and bridges ('/'), and
 * that ends with a monkey boss. Until any gamepad presses A, the controls image is shown and the
 * world does not update. After that, each frame updates the bridges and triggers and checks each
 * player: X is held at 270 or more, players below Y 1050 are killed, and failed is set. The boss
 * starts once every living player passes X 18000, and the level is marked complete while the
 * monkey is not alive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game2{
	class Level2 : Level {

		private List<BridgeTrigger> bridgeTriggers;
		private List<Bridge> bridges;
		private Level1Background background;
		private EnemyMonkey monkey;
		private bool monkeyActivated;
		Texture2D controls;
		bool showControls;

		public Level2 (int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
		: base (levelId, nbOfPlayer, playingPlayers) {
			background = new Level1Background ();
			showControls = GameInfo.Instance.showLvl1Control;
			controls = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/controls");

			Camera.Instance.Position = new Vector2 (1200, 600);

			monkey = new EnemyMonkey (this, 300, 8);
			// The boss is built up front but stays deactivated until bossReached.
			monkey.Deactivate ();

			SoundManagerInGame.Instance.PlayMusic (MusicInGame.Music2);
		}

		public override void LoadTiles (Stream fileStream) {
			base.LoadTiles (fileStream);
			bridgeTriggers = new List<BridgeTrigger> ();
			bridges = new List<Bridge> ();
			for (int y = 0; y < Height; ++y) {
				for (int x = 0; x < Width; ++x) {
					// Cells past the end of a shorter row are skipped.
					if (y < lines.Count && x < lines[y].Length) {

						char tileType = lines[y][x];
						switch (tileType) {
						case '0':
							explosives.Add (new Barrel (x, y));
							break;
						case '?':
							// A trigger's id is its index, so the Nth '?' in row-by-row scan order
							// activates the Nth '/' bridge through ActivateTrigger.
							bridgeTriggers.Add (new BridgeTrigger (x, y, bridgeTriggers.Count, this));
							break;
						case '/':
							bridges.Add (new Bridge (new Vector2 (x, y), this));
							break;
						default:
							break;
						}
					}
				}
			}

		}

		public override void ActivateTrigger (int id) {
			// Precondition: id must be below bridges.Count.
			bridges [id].Activate ();
		}

		public override void Update (GameTime gameTime) {

			if (showControls) {
				// A press of A on any of the four gamepads dismisses the controls and stores that
				// in GameInfo, so later Level2 instances start without them.
				for (int i = 0; i < 4; i++) {
					GamePadState gamePadState = GamePad.GetState ((PlayerIndex)i);
					if(gamePadState.IsButtonDown (Buttons.A)){
						showControls = false;
						GameInfo.Instance.showLvl1Control = false;
					}
				}
			} else {
				base.Update (gameTime);

				for (int i = 0; i < bridges.Count; i++) {
					bridges[i].Update (gameTime);
				}
				for (int i = 0; i < bridgeTriggers.Count; i++) {
					bridgeTriggers[i].Update (gameTime);
				}

				int nbOfPlayerDead = 0;
				// bossReached starts true and any living player left of X 18000 clears it; with no
				// players in the list it stays true.
				bool bossReached = true;

				// failed stays true only if no listed player has life above zero.
				failed = true;
				for (int i = 0; i < 4; i++) {
					if (playerList [i] != null) {
						if (playerList [i].IsAlive && playerList [i].geom.position.X < 18000f) {
							bossReached = false;
						}

						// X 270 acts as a left wall.
						if (playerList [i].geom.position.X < 270) {
							playerList [i].geom.position.X = 270;
						}

						if (playerList [i].geom.position.Y > 1050) {
							playerList [i].Kill ();
						}

						if (playerList [i].life > 0) {
							failed = false;
						}
					}

				}
				if (!monkeyActivated) {
					// nbOfPlayerDead stays 0 here, so this needs only nbOfPlayer above 0.
					if (bossReached && nbOfPlayer > nbOfPlayerDead) {
						monkeyActivated = true;
						monkey.ActivateBoss ();
					} 
				}
				bool bossDefeated = true;
				// alive is read before monkey.Update runs this frame.
				if (monkey.alive) {
					bossDefeated = false;
				}
				monkey.Update (gameTime);



				if (bossDefeated) {
					GameInfo.Instance.levelCompleted = true;
				}
			}
		}

		public override void Draw (GameTime gameTime) {

			// Layers from back to front: background, bridges, the base level, the boss, the
			// triggers, then the controls image, drawn with no camera matrix so it stays fixed on
			// screen.
			background.Draw (gameTime);

			for (int i = 0; i < bridges.Count; i++) {
				bridges[i].Draw (gameTime);
			}

			base.Draw (gameTime);

			monkey.Draw (gameTime);

			for (int i = 0; i < bridgeTriggers.Count; i++) {
				bridgeTriggers[i].Draw (gameTime);
			}

			if (showControls) {
				GameInfo.Instance.ScreenManager.SpriteBatch.Begin (SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null);

				GameInfo.Instance.ScreenManager.SpriteBatch.Draw (
					controls, Vector2.Zero, Color.White);

				GameInfo.Instance.ScreenManager.SpriteBatch.End ();
			}
		}
	}
}
