namespace MenuGameState
{
    using Game2;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// The pause menu shown over the running game.
    /// </summary>
    internal class PauseGameScreen : MenuScreen
    {
        /// <summary>
        /// The controlling player.
        /// </summary>
        private PlayerIndex ctrlPlayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="PauseGameScreen"/> class.
        /// </summary>
        /// <param name="controllingPlayer">The controlling player.</param>
        public PauseGameScreen(PlayerIndex controllingPlayer)
        : base("Paused")
        {
            this.ctrlPlayer = controllingPlayer;

            // As a popup, the game screen underneath keeps being drawn behind the menu.
            this.IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game", new Vector2(420.0f, 300.0f));
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game", new Vector2(420.0f, 350.0f));

            resumeGameMenuEntry.Selected += this.OnResume;
            quitGameMenuEntry.Selected += this.QuitGameMenuEntrySelected;

            this.MenuEntries.Add(resumeGameMenuEntry);
            this.MenuEntries.Add(quitGameMenuEntry);
        }

        /// <summary>
        /// Quits the game
        /// </summary>
        /// <param name="sender">The send.</param>
        /// <param name="e">The index event</param>
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(this.ScreenManager, false, null, new BackGroundScreen(), new MainMenuScreen(this.ctrlPlayer));
        }

        /// <summary>
        /// Handles the event when resume the game.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Contains the informations of the event.</param>
        private void OnResume(object sender, PlayerIndexEventArgs e)
        {
            GameInfo.Instance.pause = false;
            // The pause flag is cleared before the menu closes, so the game resumes on the next
            // update.
            this.OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Responds to user input, accepting or cancelling the game exit.
        /// </summary>
        /// <param name="input">The input.</param>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (input.IsPauseMenuCancel(this.ControllingPlayer))
            {
                this.OnCancel(null, new PlayerIndexEventArgs(this.ControllingPlayer.Value));
                // The cancel input closes the menu the same way as choosing Resume.
                GameInfo.Instance.pause = false;
            }
        }

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(GameTime gameTime)
        {
            // The game behind is darkened to at most 60% as the menu fades in.
            this.ScreenManager.FadeBackBufferToBlack((int)(this.TransitionAlpha * 0.6f));

            base.Draw(gameTime);
        }
    }
}
