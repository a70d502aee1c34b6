/*
 * Runs the between-levels screen where each joined player spends granted points on three stats
 * (fire, special and life power), each kept between 0 and 25. The constructor adds the granted
 * points to each joined slot's pointsLeft in the shared GameInfo. HandleInput moves a per-player
 * cursor and moves points between pool and stats while that player is not ready; once every slot
 * is ready, the controlling player's Start hands off to a new GameplayScreen through
 * LoadingScreen. Update counts the shown scores upward and raises the level number once. At level
 * 1 with no points granted, it loads gameplay at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Game2;

namespace MenuGameState
{
    class LevelUpScreen : GameScreen
    {
        PlayerIndex controllingPlayer;
        PlayerIndex?[] playingPlayers;

        private GamePadState[] gamePadState;
        private GamePadState[] oldGamePadState;
        /// <summary>
        /// Holds the selected row for each slot: 0 is fire power, 1 is special power and 2 is life
        /// power. HandleInput keeps the value between 0 and 2.
        /// </summary>
        private int[] choice;
        private Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

        /// <summary>
        /// A player's column starts at left + space * pad index, so pads 0 to 3 start at x 100,
        /// 400, 700 and 1000.
        /// </summary>
        int left = 100;
        int space = 300;

        Texture2D background;

        Texture2D fireArmTex;
        Texture2D shotgunTex;
        Texture2D submachinegunTex;
        Texture2D sniperrifleTex;
        Texture2D assaultrifleTex;

        Texture2D specialTex;
        Texture2D healingTex;
        Texture2D shieldTex;
        Texture2D laserTex;
        Texture2D grenadeTex;

        Texture2D plusTex;
        Texture2D moinsTex;
        Texture2D lifeTex;

        Texture2D pressStart;
        Texture2D pressA;
        Texture2D back;

        PlayerType[] playerType;

        Color[] colors;

        /// <summary>
        /// The score shown for each slot starts at that slot's lastPoints, and Update steps it
        /// toward the slot's current points.
        /// </summary>
        int[] scores;

        int nbOfPlayers;

        /// <summary>
        /// Each HandleInput call recomputes this flag, which is true only when every polled slot is
        /// ready. Draw reads the value left by the last input pass.
        /// </summary>
        bool everyoneReady;
        bool[] ready;

        /// <summary>
        /// The number of points granted to each joined player on this screen; a value above zero
        /// also makes Update advance the level number.
        /// </summary>
        int points;

        /// <summary>
        /// Set once Update has loaded gameplay, so the level-1 shortcut does not queue another load
        /// on every frame.
        /// </summary>
        bool load = false;

        /// <summary>
        /// Limits the level increment in Update to a single step for the whole life of this screen.
        /// </summary>
        bool levelNbUpdated = false;

        public LevelUpScreen(int nbOfPlayers, PlayerIndex?[] playingPlayers, PlayerIndex? controllingPlayer, PlayerType[] playerType, int points)
        {
            this.points = points;
            // controllingPlayer must be non-null, because reading Value on a null nullable throws
            // InvalidOperationException.
            this.controllingPlayer = controllingPlayer.Value;
            this.playingPlayers = playingPlayers;
            this.nbOfPlayers = nbOfPlayers;
            this.playerType = playerType;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            

            this.gamePadState = new GamePadState[InputState.MaxInputs];
            this.oldGamePadState = new GamePadState[InputState.MaxInputs];
            this.choice = new int[4];
            scores = new int[4];
            ready = new bool[4];
           

            // Joined slots are read from GameInfo.Instance.playingPlayers rather than from the
            // playingPlayers argument. Empty slots start ready so that they never block
            // everyoneReady.
            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playingPlayers[i] != null)
                {
                    choice[i] = 0;
                    scores[i] = GameInfo.Instance.playerInfo[i].lastPoints;
                    // The points are added rather than assigned, so points left unspent on an
                    // earlier level-up stay available: 2 unspent plus 5 granted gives 7.
                    GameInfo.Instance.playerInfo[i].pointsLeft += points;
                    ready[i] = false;
                }
                else
                {
                    choice[i] = 0;
                    ready[i] = true;
                }
            }

            // Clears both end-of-level flags before the next level starts.
            GameInfo.Instance.levelFailed = false;
            GameInfo.Instance.levelCompleted = false;

            // The ambience plays unless this is level 1 with no points granted, which is the case
            // where Update loads gameplay at once.
            if (GameInfo.Instance.level != 1 || points > 0)
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.Ambiance);
            }
           
           
            
           
            // Per-slot accent colours, used for the selected row, the points left and the score.
            colors = new Color[4];
            colors[0] = Color.DeepSkyBlue;
            colors[1] = Color.GreenYellow;
            colors[2] = Color.Tomato;
            colors[3] = Color.Yellow;
            
        }
        /// <summary>
        /// Loads all art through the menu content manager. Draw later overwrites specialTex with a
        /// texture chosen by player type, so the texture loaded here is drawn only when no type
        /// matches.
        /// </summary>
        public override void LoadContent()
        {
            background = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Background2");

            shotgunTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/shotgun");
            sniperrifleTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/sniperrifle");
            assaultrifleTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/assaultrifle");
            submachinegunTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/submachinegun");

            healingTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/healing");
            grenadeTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/grenade");
            shieldTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/shield");
            laserTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/laser");

            lifeTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/life");
            specialTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/special");
                plusTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/plus");
            moinsTex = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/levelup/moins");

            pressStart = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/PressStart");
           
            pressA = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/PressA2");
            back = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/back");
            base.LoadContent();
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Runs once per frame over every pad. A, B, the d-pad and the stick directions are
        /// edge-triggered against last frame's state, so a held button counts only once.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Starts as true, and any slot still not ready in the loop below clears it.
            everyoneReady = true;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                // Every pad is polled, including empty slots; a pad in an empty slot stays ready,
                // as B takes ready back only from a slot with a player.
                gamePadState[i] = GamePad.GetState((PlayerIndex)i);

                // A marks a slot ready. B, checked only when A was not newly pressed, takes the
                // ready state back. A press of A also blocks the stat changes below for that slot
                // in the same frame.
                if (gamePadState[i].IsButtonDown(Buttons.A) && oldGamePadState[i].IsButtonUp(Buttons.A))
                { ready[i] = true; }
                else if (GameInfo.Instance.playingPlayers[i] != null && gamePadState[i].IsButtonDown(Buttons.B) && oldGamePadState[i].IsButtonUp(Buttons.B))
                { ready[i] = false; }

                if (ready[i] == false)
                {
                    everyoneReady = false;
                }

                // Handle changes to the points' setting
                if (ready[i] == false)
                {
                    if ((gamePadState[i].IsButtonDown(Buttons.DPadRight) && oldGamePadState[i].IsButtonUp(Buttons.DPadRight)) || (gamePadState[i].IsButtonDown(Buttons.LeftThumbstickRight) && oldGamePadState[i].IsButtonUp(Buttons.LeftThumbstickRight)))
                    {
                        // Spending needs at least one point left and the chosen stat below 25, so
                        // a right press at the cap changes nothing and costs nothing. For example,
                        // firePower 24 with pointsLeft 1 becomes 25 with pointsLeft 0.
                        if (GameInfo.Instance.playerInfo[i].pointsLeft > 0)
                        {
                            if (choice[i] == 0 && GameInfo.Instance.playerInfo[i].firePower < 25)
                            {
                                GameInfo.Instance.playerInfo[i].firePower ++;
                                GameInfo.Instance.playerInfo[i].pointsLeft -= 1;
                            }
                            else if (choice[i] == 1 && GameInfo.Instance.playerInfo[i].specialPower < 25)
                            {
                                GameInfo.Instance.playerInfo[i].specialPower ++;
                                GameInfo.Instance.playerInfo[i].pointsLeft -= 1;
                            }
                            else if (choice[i] == 2 && GameInfo.Instance.playerInfo[i].lifePower < 25)
                            {
                                GameInfo.Instance.playerInfo[i].lifePower ++;
                                GameInfo.Instance.playerInfo[i].pointsLeft -= 1;
                            }
                        }
                    }
                    else if ((gamePadState[i].IsButtonDown(Buttons.DPadLeft) && oldGamePadState[i].IsButtonUp(Buttons.DPadLeft)) || (gamePadState[i].IsButtonDown(Buttons.LeftThumbstickLeft) && oldGamePadState[i].IsButtonUp(Buttons.LeftThumbstickLeft)))
                    {
                        // Lowering a stat refunds one point and only needs the stat to be above 0,
                        // so points can move freely between the three stats.
                        if (choice[i] == 0 && GameInfo.Instance.playerInfo[i].firePower > 0)
                        {
                            GameInfo.Instance.playerInfo[i].firePower--;
                            GameInfo.Instance.playerInfo[i].pointsLeft ++;
                        }
                        else if (choice[i] == 1 && GameInfo.Instance.playerInfo[i].specialPower > 0)
                        {
                            GameInfo.Instance.playerInfo[i].specialPower--;
                            GameInfo.Instance.playerInfo[i].pointsLeft ++;
                        }
                        else if (choice[i] == 2 && GameInfo.Instance.playerInfo[i].lifePower > 0)
                        {
                            GameInfo.Instance.playerInfo[i].lifePower--;
                            GameInfo.Instance.playerInfo[i].pointsLeft ++;
                        }
                    }
                    else if ((gamePadState[i].IsButtonDown(Buttons.DPadUp) && oldGamePadState[i].IsButtonUp(Buttons.DPadUp)) || (gamePadState[i].IsButtonDown(Buttons.LeftThumbstickUp) && oldGamePadState[i].IsButtonUp(Buttons.LeftThumbstickUp)))
                    {
                        // Up and down move the cursor without wrapping and stay within rows 0 to
                        // 2.
                        if (choice[i] > 0)
                        {
                            choice[i]--;
                        }
                    }
                    else if ((gamePadState[i].IsButtonDown(Buttons.DPadDown) && oldGamePadState[i].IsButtonUp(Buttons.DPadDown)) || (gamePadState[i].IsButtonDown(Buttons.LeftThumbstickDown) && oldGamePadState[i].IsButtonUp(Buttons.LeftThumbstickDown)))
                    {
                        if (choice[i] < 2)
                        {
                            choice[i]++;
                        }
                    }
                }
                // The state is saved on every frame, even for ready slots, so that the next
                // frame's edge checks compare against this one.
                oldGamePadState[i] = gamePadState[i];
            }
            // Load a new level if the controlling player presses Start
            if (GamePad.GetState(controllingPlayer).IsButtonDown(Buttons.Start) && everyoneReady == true)
            {
                // Start is checked as held rather than as a fresh press, and only on the
                // controlling player's pad. The ambience started in the constructor stops before
                // the hand-off, and the new GameplayScreen takes its difficulty from GameInfo.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                SoundManagerMenu.Instance.StopSound(SoundInMenu.Ambiance);
                LoadingScreen.Load(ScreenManager, true, controllingPlayer,
                    new GameplayScreen(nbOfPlayers, playingPlayers, controllingPlayer, playerType, GameInfo.Instance.difficulty));
            }
        }

        /// <summary>
        /// Runs the base transition logic first. Then, only while this screen has focus, it
        /// animates the scores and handles the level bookkeeping.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreenHasFocus)
            {
                return;
            }
            // All four slots are stepped, empty ones included, by 13 per frame until each reaches
            // its points. The last step can overshoot for one frame: counting from 0 toward 20
            // gives 13, then 26, then 20.
            for (int i = 0; i < 4; i++)
            {
                if (scores[i] < GameInfo.Instance.playerInfo[i].points)
                {
                    scores[i] += 13;
                }
                else
                {
                    scores[i] = GameInfo.Instance.playerInfo[i].points;
                }
            }

            // When points were granted, the level rises by one on the first focused update, but
            // only while it is below 8. The early return skips the level-1 check on that frame,
            // and a level of 1 becomes 2, so that load never fires.
            if (points > 0 && !levelNbUpdated && GameInfo.Instance.level < 8)
            {
                GameInfo.Instance.level++;
                levelNbUpdated = true;
                return;
            }


            // At level 1 with no increment made above, gameplay loads without waiting for input,
            // and the load flag limits this to a single request.
            if (GameInfo.Instance.level == 1 && !load)
            {
                LoadingScreen.Load(ScreenManager, true, controllingPlayer,
                    new GameplayScreen(nbOfPlayers, playingPlayers, controllingPlayer, playerType, GameInfo.Instance.difficulty));
                load = true;
            }

        }

        /// <summary>
        /// Draws in three stages: normal sprites and text first, then the special-weapon icons in
        /// an additive, immediate batch, then the transition fade.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            


            // The top of the fire-power row. The special row sits at y + 100, the life row at y +
            // 200 and the score label at y + 270. The LEVEL UP title goes at y - 170, which is 80.
            int y = 250;

            // everyoneReady holds the result of the most recent HandleInput call.
            if (everyoneReady)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(pressStart, new Vector2(500, 350), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(back, new Vector2(1050, 620), Color.White);
            }
            else
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(pressA, new Vector2(500, 600), Color.White);
                GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont2, "LEVEL UP", new Vector2(470 , y - 170), Color.Silver, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
            }
            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playingPlayers[i] != null)
                {
                    // The column comes from the slot's pad index in this screen's playingPlayers
                    // array, while the stats and score are read from slot i.
                    int index = (int)playingPlayers[i];


                    // A ready player's whole column is hidden, which leaves only the prompts on
                    // screen.
                    if (ready[i] == false)
                    {
                        // Picks the firearm art by player type. A type outside these four keeps
                        // whatever texture fireArmTex last held.
                        if (playerType[i] == PlayerType.DEFENDER)
                        {
                            fireArmTex = shotgunTex;
                        }
                        else if (playerType[i] == PlayerType.GUNNER)
                        {
                            fireArmTex = assaultrifleTex;
                        }
                        else if (playerType[i] == PlayerType.MEDIC)
                        {
                            fireArmTex = submachinegunTex;
                        }
                        else if (playerType[i] == PlayerType.SNIPER)
                        {
                            fireArmTex = sniperrifleTex;
                        }
                        // Points left, score
                        GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont2, GameInfo.Instance.playerInfo[i].pointsLeft.ToString(), new Vector2(left + space * index + 40, y - 60), colors[i], 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                        GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont3, "Score:", new Vector2(left + space * index, y + 270), Color.Silver, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);
                        GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont3, scores[i].ToString(), new Vector2(left + space * index, y + 290), colors[i], 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);

                        // Weapon type draws
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(fireArmTex, new Vector2(left + space * index, y), Color.White);

                        // firepower draw
                        if (choice[i] == 0)
                        {
                            // The selected row is drawn in MenuFont with the slot's colour plus
                            // minus and plus arrows; unselected rows use MenuFont4 in silver.
                            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont, GameInfo.Instance.playerInfo[i].firePower.ToString(), new Vector2(left + space * index + 100, y), colors[i], 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                           
                            if (GameInfo.Instance.playerInfo[i].firePower > 0)
                            {
                                // For pad 1 the value sits at x 500, the minus arrow at 100 - 30 +
                                // 300 + 100 = 470 and the plus arrow at 100 + 100 + 300 + 100 =
                                // 600.
                                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(moinsTex, new Vector2(left - 30 + space * index + 100, y + 20), Color.White);
                            }
                            // The plus arrow depends only on the cap of 25, not on pointsLeft, so
                            // it still shows when no points remain.
                            if (GameInfo.Instance.playerInfo[i].firePower < 25)
                            {
                                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(plusTex, new Vector2(left + 100 + space * index + 100, y + 20), Color.White);
                            }
                        }
                        else
                        {
                            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, GameInfo.Instance.playerInfo[i].firePower.ToString(), new Vector2(left + space * index + 100, y), Color.Silver, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                        }
                        // Special weapon type draw
                        if (choice[i] == 1)
                        {
                            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont, GameInfo.Instance.playerInfo[i].specialPower.ToString(), new Vector2(left + space * index + 100, y + 110), colors[i], 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                            
                            if (GameInfo.Instance.playerInfo[i].specialPower > 0)
                            {
                                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(moinsTex, new Vector2(left - 30 + space * index + 100, y + 120), Color.White);
                            }
                            if (GameInfo.Instance.playerInfo[i].specialPower < 25)
                            {
                                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(plusTex, new Vector2(left + 100 + space * index + 100, y + 120), Color.White);
                            }
                        }
                        else
                        {
                            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, GameInfo.Instance.playerInfo[i].specialPower.ToString(), new Vector2(left + space * index + 100, y + 110), Color.Silver, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                        }
                        // Life power draw
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(lifeTex, new Vector2(left + space * index, y + 200), Color.White);
                        // The life row follows the same pattern with its value at y + 210 and its
                        // arrows at y + 230.
                        if (choice[i] == 2)
                        {
                            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont, GameInfo.Instance.playerInfo[i].lifePower.ToString(), new Vector2(left + space * index + 100, y + 210), colors[i], 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                           
                            if (GameInfo.Instance.playerInfo[i].lifePower > 0)
                            {
                                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(moinsTex, new Vector2(left - 30 + space * index + 100, y + 230), Color.White);
                            }
                            if (GameInfo.Instance.playerInfo[i].lifePower < 25)
                            {
                                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(plusTex, new Vector2(left + 100 + space * index + 100, y + 230), Color.White);
                            }
                        }
                        else
                        {
                            GameInfo.Instance.ScreenManager.SpriteBatch.DrawString(GameInfo.Instance.ScreenManager.MenuFont4, GameInfo.Instance.playerInfo[i].lifePower.ToString(), new Vector2(left + space * index + 100, y + 210), Color.Silver, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                        }
                    }
                }
            }
            // The first batch ends before the additive one begins, because SpriteBatch does not
            // allow a second Begin while one is open.
            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            // lighteffect
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);


            for (int i = 0; i < 4; i++)
            {

                if (GameInfo.Instance.playingPlayers[i] != null)
                {
                    int index = (int)playingPlayers[i];
                    if (ready[i] == false)
                    {
                        // Uses the same type-to-texture choice as the firearm pass, but writes
                        // into specialTex, which replaces the texture LoadContent stored there.
                        if (playerType[i] == PlayerType.DEFENDER)
                        {
                            specialTex = shieldTex;
                        }
                        else if (playerType[i] == PlayerType.GUNNER)
                        {
                            specialTex = grenadeTex;
                        }
                        else if (playerType[i] == PlayerType.MEDIC)
                        {
                            specialTex = healingTex;
                        }
                        else if (playerType[i] == PlayerType.SNIPER)
                        {
                            specialTex = laserTex;
                        }
                        // Additive blending adds the icon's colour onto what is already drawn, so
                        // the icon brightens the background beneath it.
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(specialTex, new Vector2(left + space * index, y + 100), Color.White);
                    }
                }

            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            // While a transition is in progress, the whole frame fades toward black by 255 -
            // TransitionAlpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
