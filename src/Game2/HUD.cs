/*
 * Screen-space heads-up display that gives each occupied gamepad slot a column with the player's
 * points, a life bar, a special-ability bar and the class head. All textures are loaded once in
 * the constructor from GameInfo's in-game content. Update drives a one-second blink that Draw
 * reads through color and colorWhite, so Update must run every frame for a ready special bar to
 * flash. Draw opens and closes its own SpriteBatch, so it must not be called inside another
 * Begin/End pair.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MenuGameState;

namespace Game2
{
    class HUD
    {
        Texture2D fullBar1;
        Texture2D fullBar2;
        Texture2D emptyBar1;
        Texture2D emptyBar2;
        int nbOfPlayer;
        Vector2 originBar;

        Vector2 originHead;
        Texture2D defenderHead;
        Texture2D gunnerHead;
        Texture2D medicHead;
        Texture2D sniperHead;

        Texture2D bButton;
        Vector2 originB;

        /// <summary>
        /// Milliseconds since the last blink toggle.
        /// </summary>
        float timer = 0;
        public Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
        int space = 215;

        /// <summary>
        /// Tint for the special bar while the special is ready; it alternates between yellow and
        /// white.
        /// </summary>
        Color color = Color.Yellow;

        /// <summary>
        /// Blink phase flag, always 1 or -1; Draw shows the B button only while it is -1.
        /// </summary>
        int colorWhite = 1;

        public HUD(int nbOfPlayer)
        {
            this.nbOfPlayer = nbOfPlayer;

            fullBar1 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Hud/FullBar1");
            fullBar2 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Hud/FullBar2");
            emptyBar1 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Hud/EmptyBar1");
            emptyBar2 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Hud/EmptyBar2");
            // All four bar textures are drawn around this origin, which is taken from the centre
            // of fullBar1.
            originBar = new Vector2(fullBar1.Width / 2, fullBar1.Height / 2);

            defenderHead = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/head");
            gunnerHead = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/head");
            medicHead = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/head");
            sniperHead = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/head");
            // All four heads are centred using the defender head's size.
            originHead = new Vector2(defenderHead.Width / 2, defenderHead.Height / 2);

            bButton = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Bbutton");
            originB = new Vector2(bButton.Width / 2, bButton.Height / 2); 
        }

        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Starting from yellow with colorWhite at 1, the first toggle keeps yellow and sets
            // -1, and the next sets white and 1. After the first second, yellow with the B button
            // visible alternates with white and no button, switching each second.
            if (timer > 1000.0f)
            {
                timer = 0;
                if (colorWhite == 1)
                    color = Color.Yellow;
                else
                    color = Color.White;

                colorWhite *= -1;
            }
        }

        public void Draw(GameTime gameTime)
        {
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();

            // The loop covers one slot per gamepad. playingPlayers, playerInfo and playerType must
            // each hold at least InputState.MaxInputs entries.
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                if (GameInfo.Instance.playingPlayers[i] != null)
                {
                    // Columns are 300 px apart by slot index, so slot 2 sits 600 px right of slot
                    // 0 even when slot 1 is empty.
                    GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont3, GameInfo.Instance.playerInfo[i].points.ToString(), new Vector2(140 + i * 300, 30.0f), Color.WhiteSmoke);

					// The empty frame is drawn first and the fill over it. Both use the same
					// position and origin, so cropping the source rectangle shortens the fill from
					// the right while its left edge stays put.
					GameInfo.Instance.ScreenManager.SpriteBatch.Draw(emptyBar1, new Vector2(space + i * 300, 75.0f), null, Color.White, 0, originBar, 1.0f, SpriteEffects.None, 0.0f);
                    // Fill width is fullBar1.Width * life / maxLife, cast to int. With a 200 px
                    // bar, life 30 and maxLife 120, this gives 50 px.
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(fullBar1, new Vector2(space + i * 300, 75.0f), new Rectangle(0, 0, (int)((fullBar1.Width * GameInfo.Instance.playerInfo[i].life) / GameInfo.Instance.playerInfo[i].maxLife), emptyBar1.Height), Color.White, 0, originBar, 1.0f, SpriteEffects.None, 0.0f);

                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(emptyBar2, new Vector2(space + i * 300, 100.0f), null, Color.White, 0, originBar, 1.0f, SpriteEffects.None, 0.0f);
                    // specialReloadPercent scales the width as a fraction, so 0.5 draws half of
                    // emptyBar2's width. A ready special uses the blinking tint; otherwise the
                    // fill is plain white.
                    if (GameInfo.Instance.playerInfo[i].specialReady)
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(fullBar2, new Vector2(space + i * 300, 100.0f), new Rectangle(0, 0, (int)(emptyBar2.Width * GameInfo.Instance.playerInfo[i].specialReloadPercent), fullBar2.Height), color, 0, originBar, 1.0f, SpriteEffects.None, 0.0f);
                    else
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(fullBar2, new Vector2(space + i * 300, 100.0f), new Rectangle(0, 0, (int)(emptyBar2.Width * GameInfo.Instance.playerInfo[i].specialReloadPercent), fullBar2.Height), Color.White, 0, originBar, 1.0f, SpriteEffects.None, 0.0f); 

                    // Appears only during the -1 phase, when the yellow tint is showing, 100 px
                    // right of the bar centre.
                    if (GameInfo.Instance.playerInfo[i].specialReady && colorWhite != 1)
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(bButton, new Vector2(space + 100 + i * 300, 100.0f), null, Color.White, 0, originB, 1.0f, SpriteEffects.None, 0.0f); 

                    // The head sits 115 px left of the bar centre; a player type outside these
                    // four cases draws no head.
                    switch (GameInfo.Instance.playerType[i])
                    {
                        case PlayerType.DEFENDER:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defenderHead, new Vector2(space - 115 + i * 300, 80.0f), null, Color.White, 0, originHead, 1.0f, SpriteEffects.None, 0.0f);
                            break;
                        case PlayerType.GUNNER:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunnerHead, new Vector2(space - 115 + i * 300, 80.0f), null, Color.White, 0, originHead, 1.0f, SpriteEffects.None, 0.0f);
                            break;
                        case PlayerType.MEDIC:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medicHead, new Vector2(space - 115 + i * 300, 80.0f), null, Color.White, 0, originHead, 1.0f, SpriteEffects.None, 0.0f);
                            break;
                        case PlayerType.SNIPER:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniperHead, new Vector2(space - 115 + i * 300, 80.0f), null, Color.White, 0, originHead, 1.0f, SpriteEffects.None, 0.0f);
                            break;
                    }
                }
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
