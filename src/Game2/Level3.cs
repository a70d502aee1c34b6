using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// Third level: a short walk to the arena, where the helicopter boss comes down once the
    /// camera reaches it. Beating the helicopter completes the level.
    /// </summary>
    class Level3 : Level
    {
        private Level3Background background;
        private Helico helico;
        private bool bossReached;

        /// <summary>
        /// Camera X of the arena, where the helicopter comes down.
        /// </summary>
        private const float arenaX = 3304;

        public Level3(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
            : base(levelId, nbOfPlayer, playingPlayers)
        {
            background = new Level3Background();
            // The camera stays high enough for the helicopter, which hovers at Y -400.
            camOrigin = new Vector2(1200, 100);
            helico = new Helico(this);
            helico.LoadContent();
            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Music3);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The helicopter and its music start once, the first frame the camera gets there.
            if (Camera.Instance.Position.X >= arenaX && !bossReached)
            {
                bossReached = true;
                helico.Activate();
                SoundManagerInGame.Instance.PlayMusic(MusicInGame.Level3Boss);
            }

            // The camera then stays on the arena while the players fight the helicopter.
            if (bossReached)
            {
                Camera.Instance.Position = new Vector2(arenaX, Camera.Instance.Position.Y);
            }

            helico.Update(gameTime);

            // The level fails only when every present player has no life left.
            failed = true;
            for (int i = 0; i < 4; i++)
            {
                if (playerList[i] != null)
                {
                    // An X of 270 acts as a hard left wall for players.
                    if (playerList[i].geom.position.X < 270)
                        playerList[i].geom.position.X = 270;

                    // Falling below Y 1050 kills the player.
                    if (playerList[i].geom.position.Y > 1050)
                        playerList[i].Kill();

                    if (playerList[i].life > 0)
                        failed = false;
                }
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
            helico.Draw(gameTime);
        }

        public override void DrawOnTopOfPlayer(GameTime gameTime)
        {
            base.DrawOnTopOfPlayer(gameTime);
            background.DrawOnTopOfPlayer(gameTime);
        }
    }
}
