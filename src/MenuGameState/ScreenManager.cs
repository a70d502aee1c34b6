/*
 * Keeps a stack of game screens, with the last added on top, and runs their content loading,
 * updates, input and drawing as a game component. Update walks a snapshot of the screens from top
 * to bottom, gives input only to the topmost screen that is transitioning on or active, and tells
 * lower screens when a non-popup screen covers them. Draw goes bottom to top and skips hidden
 * screens, so upper screens are drawn last. It also owns the shared sprite batch, fonts and blank
 * texture, which FadeBackBufferToBlack uses to darken the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace MenuGameState
{
    public class ScreenManager : DrawableGameComponent
    {
        SpriteBatch spriteBatch;

        SpriteFont menuFont, menuFont2, menuFont3, menuFont4, menuFont5, objectiveFont, teamFont,
                   loadingFont, timerScreen, hudFont;

        Texture2D blankTexture;

        /// <summary>
        /// Screens in the order they were added; the last entry is the top screen.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// A per-frame copy lets screens add or remove screens during Update without breaking the
        /// loop; RemoveScreen also drops a removed screen from it so it is not updated later in
        /// that frame.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        bool isInitialized;

        bool traceEnabled;

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont TeamFont
        {
            get { return teamFont; }
        }

        public SpriteFont LoadingFont
        {
            get { return loadingFont; }
        }

        public SpriteFont TimerScreen
        {
            get { return timerScreen; }
        }

        public SpriteFont MenuFont
        {
            get { return menuFont; }
        }

        public SpriteFont MenuFont2
        {
            get { return menuFont2; }
        }

        public SpriteFont MenuFont3
        {
            get { return menuFont3; }
        }

        public SpriteFont MenuFont4
        {
            get { return menuFont4; }
        }

        public SpriteFont MenuFont5
        {
            get { return menuFont5; }
        }

        public SpriteFont ObjectiveFont
        {
            get { return objectiveFont; }
        }

        public SpriteFont HudFont
        {
            get { return hudFont; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public ScreenManager(Game game)
            : base(game)
        {
            
        }

        public override void Initialize()
        {
            // For a DrawableGameComponent, base.Initialize runs LoadContent, which loads the
            // screens already listed; the flag is set only afterwards, so AddScreen does not load
            // those screens a second time.
            base.Initialize();

            isInitialized = true;
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            menuFont = content.Load<SpriteFont>("Font/menufont");
            menuFont2 = content.Load<SpriteFont>("Font/menufont2");
            menuFont3 = content.Load<SpriteFont>("Font/menufont3");
            menuFont4 = content.Load<SpriteFont>("Font/menufont4");
            menuFont5 = content.Load<SpriteFont>("Font/menufont5");
            hudFont = content.Load<SpriteFont>("Font/hudfont");
            objectiveFont = content.Load<SpriteFont>("Font/objectivefont");
            teamFont = content.Load<SpriteFont>("Font/teamfont");
            loadingFont = content.Load<SpriteFont>("Font/loadingfont");
            timerScreen = content.Load<SpriteFont>("Font/timerscreen");
            blankTexture = content.Load<Texture2D>("Menu/blank");
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // While the game window is inactive, no screen receives input this frame.
            bool otherScreenHasFocus = !Game.IsActive;

            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Screens below the first active screen get otherScreenHasFocus true, and those
                // below the first active non-popup screen get coveredByOtherScreen true.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // A popup leaves the screens beneath it uncovered; only a non-popup screen
                    // covers them.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Drawing goes from the bottom of the list to the top, so later screens are drawn over
            // earlier ones.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer.HasValue)
            {
                // A null controllingPlayer leaves the screen's current value unchanged.
                screen.ControllingPlayer = controllingPlayer;
            }

            screen.ScreenManager = this;
            screen.IsExiting = false;

            // Before Initialize, loading is left to LoadContent, which walks every listed screen.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                // Content is unloaded only after Initialize; List.Remove does nothing for a screen
                // that is not listed, but UnloadContent still runs on it.
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            // Returns a copy, so callers can add or remove screens while looping over the result.
            return screens.ToArray();
        }

        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            // alpha is cast to a byte, so 128 darkens the screen by about half and values outside
            // 0–255 wrap, for example 300 becomes 44; the batch has its own Begin and End, so this
            // call must be made outside any open batch.
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            spriteBatch.End();
        }
    }
}
