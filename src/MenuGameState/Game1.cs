using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Game2;

namespace MenuGameState
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;

        // The manager which is in charge of all the different screens
        ScreenManager screenManager;

        /// <summary>
        /// The window uses a fixed 1280x720 back buffer with a fixed time step.
        /// </summary>
        public Game1()
        {
            //For testing, in Release mode, by default you are in trial mode.
            Guide.SimulateTrialMode = false;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            //Set the back buffer resolution
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            IsFixedTimeStep = true;
            // The manager is published through GameInfo before any screen is added, so screens
            // created from here on can reach it.
            screenManager = new ScreenManager(this);

            // Make the screenManager accessible in all project files.
            GameInfo.Instance.ScreenManager = screenManager;

            // As a game component, the screen manager is updated and drawn by base.Update and
            // base.Draw.
            Components.Add(screenManager);

            // Start by adding a pressStartScreen in the current ScreenManager.
            screenManager.AddScreen(new PressStartScreen(), null);

            // To allow XBOX services
            this.Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize initialises the screen manager and gamer services components added
            // in the constructor.
            base.Initialize();    

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //Backgroud to black
            graphics.GraphicsDevice.Clear(Color.Black);
            // The screen is cleared first so the components' drawing ends up on top of black.
            base.Draw(gameTime);
        }
    }
}
