/*
 * Holds one shared game-wide state object: per-player info and types, the player count,
 * difficulty, volume levels, the current level and its completed, failed, pause and final-screen
 * flags, plus the screen manager and a content manager for in-game assets. Other classes reach it
 * through Instance, for example to load textures from inGameContent or to draw with
 * ScreenManager.SpriteBatch. ScreenManager must be assigned before InitializeForGame runs, and
 * InitializeForGame must run before any in-game object loads content.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MenuGameState;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Game2
{
    public sealed class GameInfo
    {
        /// <summary>
        /// Created once when the class is first used; the private constructor keeps any other
        /// instance from being made.
        /// </summary>
        static readonly GameInfo instance = new GameInfo();
        public ContentManager inGameContent;
        ScreenManager screenManager;
        public GameplayScreen gamePlayScreen;
        public PlayerInfo[] playerInfo = new PlayerInfo[InputState.MaxInputs];
        public PlayerType[] playerType = new PlayerType[InputState.MaxInputs];
        public int numberOfPlayer;
        List<DrawableComponent> drawableComponentList = new List<DrawableComponent>();
        public int difficulty = 1;
        public float soundVolume = 0.5f;
        public float musicVolume = 0.4f;
        public int level = 1;
        public bool levelCompleted;
        public bool levelFailed;
        public bool showFinalScreen;
        public bool pause;
        public bool showLvl1Control = true;
        public PlayerIndex?[] playingPlayers;
        public int[] playerIndex;



        /// <summary>
        /// Constructor
        /// </summary>
        GameInfo()
        {
            // Fills the first four slots so callers can read these playerInfo entries without null
            // checks.
            playerInfo[0] = new PlayerInfo();
            playerInfo[1] = new PlayerInfo();
            playerInfo[2] = new PlayerInfo();
            playerInfo[3] = new PlayerInfo();
        }

        public void InitializeForGame()
        {
            inGameContent = new ContentManager(Instance.ScreenManager.Game.Services);
            inGameContent.RootDirectory = "Content";
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            set { screenManager = value; }
        }

        public static GameInfo Instance
        {
            get
            {
                return instance;
            }
        }



        internal List<DrawableComponent> DrawableComponentList
        {
            get { return drawableComponentList; }
            set { drawableComponentList = value; }
        }

    }
}
