using System;
using System.Linq;
using Game2;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// The one game of the test run, made as Program makes it and stepped frame by frame; its
    /// pads are the stand-in gamepads, driven by the tests alone.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly Game1 Game;

        /// <summary>
        /// The screens after the game's first frames, before any test moved it on.
        /// </summary>
        public readonly GameScreen[] FirstScreens;

        public GameFixture()
        {
            VirtualGamePad.KeyboardEnabled = false;
            VirtualGamePad.Attach(4);
            Game = new Game1();
            // A frame is then exactly one fixed 1/60 s update, however long the last one took.
            Game.MaxElapsedTime = Game.TargetElapsedTime;
            Frames(3);
            FirstScreens = Screens.GetScreens();
        }

        public ScreenManager Screens
        {
            get { return GameInfo.Instance.ScreenManager; }
        }

        public GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                VirtualGamePad.Update();
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Holds the buttons down for one frame on the given pad, then lets them go for one more.
        /// </summary>
        public void Press(Buttons buttons, int pad = 0)
        {
            VirtualGamePad.Pad(pad).Press(buttons);
            Frames(1);
            VirtualGamePad.Pad(pad).Release(buttons);
            Frames(1);
        }

        /// <summary>
        /// Takes every screen off at once and puts these on, as if the game had just moved to them.
        /// </summary>
        public void Show(PlayerIndex? controllingPlayer, params GameScreen[] screens)
        {
            for (int i = 0; i < 4; i++)
                VirtualGamePad.Pad(i).Reset();
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            foreach (GameScreen screen in screens)
                Screens.AddScreen(screen, controllingPlayer);
            Frames(2);
        }

        /// <summary>
        /// Steps until the condition holds, failing after the given number of frames.
        /// </summary>
        public void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Frames(1);
            Assert.True(condition(), "not reached within " + maxFrames + " frames");
        }

        /// <summary>
        /// Starts a level as the difficulty and level-up screens do, one player a pad from pad one,
        /// with no upgrades and without the controls picture.
        /// </summary>
        public Level StartLevel(int levelId, params PlayerType[] types)
        {
            for (int i = 0; i < 4; i++)
                GameInfo.Instance.playerInfo[i] = new PlayerInfo();
            GameInfo.Instance.levelCompleted = false;
            GameInfo.Instance.showFinalScreen = false;
            Show(PlayerIndex.One, Gameplay(levelId, types));
            return Level;
        }

        /// <summary>
        /// A level's screen led by pad one, for pads one, two... in these classes, its controls
        /// picture seen already.
        /// </summary>
        public static GameplayScreen Gameplay(int levelId, params PlayerType[] types)
        {
            PlayerIndex?[] playing = new PlayerIndex?[4];
            PlayerType[] playerTypes = new PlayerType[4];
            for (int i = 0; i < types.Length; i++)
            {
                playing[i] = (PlayerIndex)i;
                playerTypes[i] = types[i];
            }
            GameInfo.Instance.level = levelId;
            GameInfo.Instance.showLvl1Control = false;
            return new GameplayScreen(types.Length, playing, PlayerIndex.One, playerTypes, 1);
        }

        public Level Level
        {
            get { return Get<Level>(GameInfo.Instance.gamePlayScreen, "level"); }
        }

        /// <summary>
        /// Reads a field that the game keeps to itself.
        /// </summary>
        public static T Get<T>(object owner, string field)
        {
            return (T)Field(owner, field).GetValue(owner);
        }

        /// <summary>
        /// Writes a field that the game keeps to itself.
        /// </summary>
        public static void Set(object owner, string field, object value)
        {
            Field(owner, field).SetValue(owner, value);
        }

        static System.Reflection.FieldInfo Field(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.FieldInfo info = type.GetField(field,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (info != null)
                    return info;
            }
            throw new ArgumentException(field);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
