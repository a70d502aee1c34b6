/*
 * Runs one gameplay level and moves to the next screen when it ends. LoadNextLevel resets the
 * shared GameInfo, physics, particle and sound singletons, builds the Level subclass for
 * GameInfo.Instance.level and saves each player's score. Each Update runs collision, sound, level,
 * physics, HUD and particles in that order, then counts 4 seconds after a failure or a completion
 * before leaving for the next screen. A failure restores the saved scores. On the final level, a
 * full-screen image can fade in, and Start or A on it opens the credits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using MenuGameState;


namespace Game2
{
    public class GameplayScreen : GameScreen
    {
        HUD hud;
        Level level;
        int nbOfPlayer;
        PlayerIndex?[] playingPlayers;
        PlayerIndex controllingPlayer;
        PlayerType[] playerType;

        /// <summary>
        /// Milliseconds since the level was failed or completed; the screen moves on once it passes
        /// 4000.
        /// </summary>
        float endTimer;
        /// <summary>
        /// Milliseconds since this screen regained focus; after 3000 the back buffer is faded once,
        /// and the countdown starts again after another screen has held focus.
        /// </summary>
        float backbufferTimer;
        bool faded;
        /// <summary>
        /// Set when the level is left; Draw then returns at once, because the level has already
        /// been told to leave.
        /// </summary>
        bool endLevel;
        /// <summary>
        /// Keeps the credits from loading more than once while Start or A stays held on the final
        /// screen.
        /// </summary>
        bool loadCreditScreen;

        Texture2D levelCompleteTex;
        Texture2D levelFailedTex;
        Texture2D finalScreen;
        Color finalScreenColor;
        /// <summary>
        /// Rises by 1 each Update, up to 255, while the final screen is shown.
        /// </summary>
        int finalScreenAlpha;

        public GameplayScreen(int nbOfPlayer, PlayerIndex?[] playingPlayers, PlayerIndex controllingPlayer,
            PlayerType[] playerType, int difficulty)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.nbOfPlayer = nbOfPlayer;
            this.playingPlayers = playingPlayers;
            this.controllingPlayer = controllingPlayer;
            this.playerType = playerType;

            // These globals are written before LoadContent, because the level, HUD and managers
            // built there read them.
            GameInfo.Instance.difficulty = difficulty;
            GameInfo.Instance.numberOfPlayer = nbOfPlayer;
            GameInfo.Instance.playerType = playerType;
            GameInfo.Instance.gamePlayScreen = this;
            GameInfo.Instance.pause = false;

            // On level 8 the final image starts as fully transparent white.
            if(GameInfo.Instance.level == 8)
            {
                finalScreenColor = new Color(1f, 1f, 1f, 0f);
            }
        }

        public override void LoadContent()
        {
            LoadNextLevel();
        }

        public void LoadNextLevel()
        {
            // Runs before anything else here, so the managers and the level below start from reset
            // game state.
            GameInfo.Instance.InitializeForGame();

            endTimer = 0;

            hud = new HUD(nbOfPlayer);

            PhysicManager.Instance.Initialize();

            // The particle emitters and sounds depend on GameInfo.Instance.level, so that value
            // must be set before this call.
            ParticleManager.Instance.CreateEmitters(GameInfo.Instance.level);

            SoundManagerInGame.Instance.Initialize(GameInfo.Instance.level);

            LoadLevel();

            levelCompleteTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/levelComplete");
            levelFailedTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/levelFailed");
            if(GameInfo.Instance.level == 8)
            {
                finalScreen = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/final");
            }

            // Stops the time spent loading from being counted as one long frame in the next
            // Update.
            ScreenManager.Game.ResetElapsedTime();

            for (int i = 0; i < 4; i++)
            {
                // Saves the score each player starts the level with; the failure path in Update
                // copies it back.
                GameInfo.Instance.playerInfo[i].lastPoints = GameInfo.Instance.playerInfo[i].points;
            }
        }

        public override void UnloadContent()
        {
            // Clean game screen
            for(int i = 0; i < GameInfo.Instance.DrawableComponentList.Count ; ++ i)
            {
                // Clears each slot before clearing the list itself.
                GameInfo.Instance.DrawableComponentList[i] = null;
            }

            GameInfo.Instance.DrawableComponentList.Clear();
            level = null;
            hud = null;

            // Releases every asset loaded through the in-game content manager, including the
            // textures held in this class.
            GameInfo.Instance.inGameContent.Unload();
            PhysicManager.Instance.Unload();
            
        }

        private void LoadLevel()
        {
            // Only levels 1 to 8 are handled; any other value builds nothing and leaves level as
            // it was.
            switch (GameInfo.Instance.level)
            {
                case 1:
                    level = new Level1(GameInfo.Instance.level, nbOfPlayer,playingPlayers);
                    break;

                case 2:
                    level = new Level2(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;

                case 3:
                    level = new Level3(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;

                case 4:
                    level = new Level4(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;

                case 5:
                    level = new Level5(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;

                case 6:
                    level = new Level6(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;

                case 7:
                    level = new Level7(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;

                case 8:
                    level = new Level8(GameInfo.Instance.level, nbOfPlayer, playingPlayers);
                    break;
            }
        }

        public override void HandleInput(InputState input)
        {
            // Polls all four pads, whether or not that index is playing. The pause flag lets only
            // one pause screen open, even if several pads press Start.
            for (int i = 0; i < 4; i++)
            {
                GamePadState state = GamePad.GetState((PlayerIndex)i);
                if (state.IsButtonDown(Buttons.Start) && !GameInfo.Instance.pause)
                {
                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                    GameInfo.Instance.pause = true;
                    ScreenManager.AddScreen(new PauseGameScreen(controllingPlayer), (PlayerIndex)i);
                }

                // On the final screen, Start or A from any pad opens the credits.
                if (GameInfo.Instance.showFinalScreen)
                {
                    if (GamePad.GetState((PlayerIndex)i).IsButtonDown(Buttons.Start) || GamePad.GetState((PlayerIndex)i).IsButtonDown(Buttons.A))
                    {
                        if (!loadCreditScreen)
                        {
                            LoadingScreen.Load(ScreenManager, false, controllingPlayer, new CreditsScreen(controllingPlayer));
                            loadCreditScreen = true;
                        }
                    }
                        
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs the base transition update before the gameplay update below.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // While another screen, such as the pause menu, has focus, the game is frozen: nothing
            // below runs, and pad vibration is stopped.
            if (otherScreenHasFocus)
            {
                faded = false;
                DeactivateVibration();
            }
            else
            {
                // Collisions are resolved before the level updates, and physics is stepped after
                // it.
                PhysicManager.Instance.UpdateCollision(gameTime);

                SoundManagerInGame.Instance.Update();               
                level.Update(gameTime);

                PhysicManager.Instance.UpdatePhysics(gameTime);
                // The HUD stays frozen while the level-one controls flag is set.
                if (!GameInfo.Instance.showLvl1Control)
                {
                    hud.Update(gameTime);
                }
                ParticleManager.Instance.Update(gameTime);

                if (!faded)
                {
                    backbufferTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (backbufferTimer > 3000)
                    {
                        backbufferTimer = 0;
                        ScreenManager.FadeBackBufferToBlack(255);
                        faded = true;
                    }
                }

                // Failure only counts while the level is not completed, so a completion takes
                // priority. Four seconds later the LevelUpScreen is loaded with 0 as its last
                // argument (5 on the completion path), and scores go back to their level-start
                // values.
                if (level.failed && !GameInfo.Instance.levelCompleted)
                {
                    endTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (endTimer > 4000)
                    {
                        endLevel = true;
                        endTimer = 0;

                        level.Leave();
                        Camera.Instance.DeactivateShake();
                        DeactivateVibration();

                        LoadingScreen.Load(ScreenManager, false, controllingPlayer, 
                            new LevelUpScreen(nbOfPlayer, playingPlayers, controllingPlayer, playerType, 0));

                        for (int i = 0; i <4;i++)
                        {
                            GameInfo.Instance.playerInfo[i].points = GameInfo.Instance.playerInfo[i].lastPoints;
                        }
                    }
                }
                else if (GameInfo.Instance.levelCompleted)
                {
                    endTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (endTimer > 4000)
                    {
                        endLevel = true;
                        level.Leave();
                        Camera.Instance.DeactivateShake();
                        DeactivateVibration();

                        // In trial mode, finishing level 3 returns to the main menu; otherwise
                        // levels below 8 lead to the LevelUpScreen and level 8 to the credits.
                        // Unlike the failure path, endTimer is not reset here.
                        if (Guide.IsTrialMode == true && GameInfo.Instance.level == 3)
                        {
                            LoadingScreen.Load(ScreenManager, false, controllingPlayer, new MainMenuScreen(controllingPlayer));
                        }
                        else if (GameInfo.Instance.level < 8)
                        {
                            LoadingScreen.Load(ScreenManager, false, controllingPlayer, 
                                new LevelUpScreen(nbOfPlayer, playingPlayers, controllingPlayer, playerType, 5));
                        }
                        else
                        {
                            LoadingScreen.Load(ScreenManager, false, controllingPlayer, new CreditsScreen(controllingPlayer));
                        }
                    }
                }

                if(GameInfo.Instance.showFinalScreen)
                {
                    // Linear fade: after 255 updates the image is fully opaque.
                    finalScreenAlpha += 1;
                    if (finalScreenAlpha > 255)
                    {
                        finalScreenAlpha = 255;
                    }

                    finalScreenColor = new Color(255,255,255,finalScreenAlpha);
                }
            }
        }

        private void DeactivateVibration()
        {
            // Reads the player list from GameInfo rather than this screen's own field, and skips
            // empty slots.
            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playingPlayers[i] != null)
                {
                    GamePad.SetVibration((PlayerIndex)GameInfo.Instance.playingPlayers[i], 0, 0);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (endLevel)
            {
                return;
            }

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // The final image and the level are both drawn over a black clear.
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            //Final screen
            if (GameInfo.Instance.showFinalScreen)
            {
                // NonPremultiplied blending makes the alpha in finalScreenColor fade the texture
                // in. Drawing returns right after, so the banners and the transition fade are
                // skipped.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(finalScreen, Vector2.Zero, finalScreenColor);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
                return;
            }
            else
            {
                // Layer order, back to front: level, particles behind enemies, enemies, weapons,
                // other particles, physics drawing, then the HUD.
                level.Draw(gameTime);
                ParticleManager.Instance.DrawBeforeEnemies(gameTime);
                level.DrawEnemies(gameTime);
                level.DrawWeapon(gameTime);
                ParticleManager.Instance.Draw(gameTime);
                PhysicManager.Instance.Draw(spriteBatch, gameTime);

                hud.Draw(gameTime);
            }

            // The banners use a batch with no camera transform, so they sit at fixed screen
            // positions. The completion banner takes precedence over the failure banner.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();


            if (GameInfo.Instance.levelCompleted)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(levelCompleteTex, new Vector2(160, 250), Color.White);
            }
            else if (GameInfo.Instance.levelFailed || level.failed)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(levelFailedTex, new Vector2(300, 250), Color.White);
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            //Is the game exiting?
            if (TransitionPosition > 0)
            {
               // During a transition the screen is darkened in proportion to how far the
               // transition has gone.
               ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
            
        }
    }
}
