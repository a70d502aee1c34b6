/*
 * Drives the menus and the pause, level-up and failure screens through the shared GameFixture.
 * Each test puts its screens up with Show, presses buttons on chosen virtual pads one frame at a
 * time, and checks the top screen, GameInfo fields or the drawn pixels. Pixel checks go through
 * Snapshot, which adds a last-drawing component for one frame and hashes part of the 1280×720 back
 * buffer, so screens are settled first. Quits watches the Exiting event, and RestartMenuSound
 * follows each quit. GameInfo, Guide and the sound managers outlive a test, so some tests put them
 * back in finally blocks.
 */
using System;
using System.Linq;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// Each job of the menus and screens, driven through the stand-in pads and the screens as
    /// Game1 joins them.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture game;

        /// <summary>
        /// xUnit hands every class in the Game collection this same fixture, so screens and game
        /// state carry over from earlier tests.
        /// </summary>
        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void B_or_Back_on_the_title_screen_quits_the_game()
        {
            // No controlling player is given, so the title screen reads every pad: B comes from
            // pad two and Back from pad four.
            game.Show(null, new PressStartScreen());
            Assert.True(Quits(() => game.Press(Buttons.B, 1)));

            game.Show(null, new PressStartScreen());
            Assert.True(Quits(() => game.Press(Buttons.Back, 3)));
            RestartMenuSound();
        }

        [Fact]
        public void Main_menu_arm_follows_the_selection_and_each_entry_does_its_job_for_its_pad_only()
        {
            game.Show(PlayerIndex.Two, new MainMenuScreen(PlayerIndex.Two));
            // Settle waits out the screen's transition, so the Arm hash changes only when the arm
            // moves.
            Settle();
            long[] arm = new long[6];
            // Six slots hold one hash of the arm strip per menu entry, starting with the top
            // entry.
            arm[0] = Arm();
            // Pad one does not control this menu, so its press must leave the arm where it was.
            game.Press(Buttons.DPadDown, 0);
            Assert.Equal(arm[0], Arm());
            for (int i = 1; i < 6; i++)
            {
                game.Press(Buttons.DPadDown, 1);
                arm[i] = Arm();
            }
            // Six different hashes mean the arm took a separate place for each entry.
            Assert.Equal(6, arm.Distinct().Count());
            // From the last entry, down wraps to the first, and up from there wraps back to the
            // last.
            game.Press(Buttons.DPadDown, 1);
            Assert.Equal(arm[0], Arm());
            game.Press(Buttons.DPadUp, 1);
            Assert.Equal(arm[5], Arm());
            game.Press(Buttons.DPadDown, 1);
            // New Game is selected, but not by this pad.
            game.Press(Buttons.A, 0);
            Assert.IsType<MainMenuScreen>(game.Top);

            // These are the screens opened by the first four entries in menu order; entry n is
            // reached by n downs from a fresh menu.
            Type[] opens = { typeof(ChoosePlayerScreen), typeof(HelpScreen), typeof(OptionScreen), typeof(CreditsScreen) };
            for (int entry = 0; entry < opens.Length; entry++)
            {
                game.Show(PlayerIndex.Two, new MainMenuScreen(PlayerIndex.Two));
                for (int i = 0; i < entry; i++)
                    game.Press(Buttons.DPadDown, 1);
                game.Press(Buttons.A, 1);
                // Until waits, up to 600 frames, for the opened screen to reach the top.
                game.Until(() => opens[entry].IsInstanceOfType(game.Top));
            }

            game.Show(PlayerIndex.Two, new MainMenuScreen(PlayerIndex.Two));
            // Up from the top entry wraps to the last one, which quits the game.
            game.Press(Buttons.DPadUp, 1);
            Assert.True(Quits(() => game.Press(Buttons.A, 1)));
            RestartMenuSound();
        }

        [Fact]
        public void Help_pages_through_controls_and_four_classes_and_B_returns()
        {
            // This is the help screen for pad three, so every press below comes from pad index 2.
            game.Show(PlayerIndex.Three, new HelpScreen(PlayerIndex.Three));
            Settle();
            long[] pages = new long[5];
            // Pages are told apart by hashing the whole drawn frame.
            pages[0] = Frame();
            // Left on the first page changes nothing, so the pages stop at their ends instead of
            // wrapping.
            game.Press(Buttons.DPadLeft, 2);
            Assert.Equal(pages[0], Frame());
            for (int i = 1; i < 5; i++)
            {
                game.Press(Buttons.DPadRight, 2);
                pages[i] = Frame();
            }
            Assert.Equal(5, pages.Distinct().Count());
            // Right on the fifth page stays there, and left then goes back to the fourth.
            game.Press(Buttons.DPadRight, 2);
            Assert.Equal(pages[4], Frame());
            game.Press(Buttons.DPadLeft, 2);
            Assert.Equal(pages[3], Frame());

            game.Press(Buttons.B, 2);
            game.Until(() => game.Top is MainMenuScreen);
            // B returns to a main menu still led by pad three.
            Assert.Equal(PlayerIndex.Three, game.Top.ControllingPlayer);
        }

        [Fact]
        public void Options_step_sound_and_music_by_a_tenth_within_range_and_B_returns()
        {
            // Both volumes are saved first and restored in finally, since GameInfo is shared with
            // later tests.
            float sound = GameInfo.Instance.soundVolume, music = GameInfo.Instance.musicVolume;
            try
            {
                // From 0.5, five steps of a tenth reach 1; the sixth must stop there, and one left
                // then gives 0.9.
                GameInfo.Instance.soundVolume = 0.5f;
                GameInfo.Instance.musicVolume = 0.5f;
                game.Show(PlayerIndex.One, new OptionScreen(PlayerIndex.One));
                for (int i = 0; i < 6; i++)
                    game.Press(Buttons.DPadRight);
                Assert.Equal(1f, GameInfo.Instance.soundVolume);
                game.Press(Buttons.DPadLeft);
                Assert.Equal(0.9f, GameInfo.Instance.soundVolume);

                // Down moves to the music line; six lefts from 0.5 stop at 0, and one right gives
                // 0.1.
                game.Press(Buttons.DPadDown);
                for (int i = 0; i < 6; i++)
                    game.Press(Buttons.DPadLeft);
                Assert.Equal(0f, GameInfo.Instance.musicVolume);
                game.Press(Buttons.DPadRight);
                Assert.Equal(0.1f, GameInfo.Instance.musicVolume);
                // The step reaches the menu ambiance volume at once, while the sound line keeps
                // its 0.9.
                Assert.Equal(0.1f, SoundManagerMenu.Instance.ambianceInstance.Volume);
                Assert.Equal(0.9f, GameInfo.Instance.soundVolume);

                game.Press(Buttons.B);
                game.Until(() => game.Top is MainMenuScreen);
            }
            finally
            {
                GameInfo.Instance.soundVolume = sound;
                GameInfo.Instance.musicVolume = music;
                // This runs after the restore because the steps above set the ambiance volume
                // itself, not only GameInfo.
                SoundManagerMenu.Instance.SetMusic();
            }
        }

        [Fact]
        public void Credits_stay_until_their_pad_presses_B()
        {
            // The manager gets no controlling player, but the screen itself belongs to pad four:
            // pad one's B is ignored, and pad four's leads back to a menu led by pad four.
            game.Show(null, new CreditsScreen(PlayerIndex.Four));
            game.Press(Buttons.B, 0);
            Assert.IsType<CreditsScreen>(game.Top);
            game.Press(Buttons.B, 3);
            game.Until(() => game.Top is MainMenuScreen);
            Assert.Equal(PlayerIndex.Four, game.Top.ControllingPlayer);
        }

        [Fact]
        public void Buy_in_trial_with_nobody_signed_in_shows_the_sign_in_and_stays_in_trial()
        {
            try
            {
                // Guide starts hidden, so the assert below can only pass through the Buy press.
                Guide.IsVisible = false;
                MainMenuScreen menu = new MainMenuScreen(PlayerIndex.One);
                game.Show(PlayerIndex.One, menu);
                // Four downs from the top reach the fifth entry.
                for (int i = 0; i < 4; i++)
                    game.Press(Buttons.DPadDown);
                game.Press(Buttons.A);
                Assert.True(Guide.IsVisible);
                // Five frames later the game is still in trial and the same menu instance is on
                // top.
                game.Frames(5);
                Assert.True(Guide.IsTrialMode);
                Assert.Same(menu, game.Top);
            }
            finally
            {
                // The guide is hidden again for the tests that follow, whatever the asserts did.
                Guide.IsVisible = false;
            }
        }

        [Fact]
        public void Choose_players_joins_changes_confirms_leaves_and_starts_with_those_players()
        {
            game.Show(PlayerIndex.One, new ChoosePlayerScreen(PlayerIndex.One));
            // Pad one joins, then confirms its class.
            game.Press(Buttons.A, 0);
            game.Press(Buttons.A, 0);
            // Pad three joins on the medic, which the trial does not let it confirm.
            game.Press(Buttons.A, 2);
            game.Press(Buttons.A, 2);
            // Start from pad one does nothing while pad three has joined but not confirmed.
            game.Press(Buttons.Start, 0);
            Assert.IsType<ChoosePlayerScreen>(game.Top);
            // Pad three moves one class right and confirms; pad two joins and leaves with B, so
            // its Start is ignored.
            game.Press(Buttons.DPadRight, 2);
            game.Press(Buttons.A, 2);
            game.Press(Buttons.A, 1);
            game.Press(Buttons.B, 1);
            game.Press(Buttons.Start, 1);
            Assert.IsType<ChoosePlayerScreen>(game.Top);

            // Start still held when the difficulty screen opens chooses nothing there.
            VirtualGamePad.Pad(0).Press(Buttons.Start);
            game.Until(() => game.Top is ChooseDifficultyScreen);
            game.Frames(30);
            Assert.IsType<ChooseDifficultyScreen>(game.Top);
            // Start is released before A, so the difficulty screen sees a fresh A from pad one.
            VirtualGamePad.Pad(0).Release(Buttons.Start);
            game.Press(Buttons.A, 0);
            game.Until(() => game.Top is GameplayScreen);
            // Only pads one and three play, each in its own slot, and the two confirmed players
            // become one gunner and one defender.
            Assert.Equal(new PlayerIndex?[] { PlayerIndex.One, null, PlayerIndex.Three, null }, GameInfo.Instance.playingPlayers);
            Assert.Equal(2, GameInfo.Instance.numberOfPlayer);
            Assert.Single(GameInfo.Instance.DrawableComponentList.OfType<Gunner>());
            Assert.Single(GameInfo.Instance.DrawableComponentList.OfType<Defender>());
        }

        [Fact]
        public void Choose_difficulty_wraps_up_and_down_starts_level_one_at_it_and_B_returns()
        {
            // Difficulty() makes a one-player screen for pad two, and B on pad two goes back to a
            // main menu it leads.
            game.Show(PlayerIndex.Two, Difficulty());
            game.Press(Buttons.B, 1);
            game.Until(() => game.Top is MainMenuScreen);
            Assert.Equal(PlayerIndex.Two, game.Top.ControllingPlayer);

            game.Show(PlayerIndex.Two, Difficulty());
            // The choice reached by up and then two downs is read below as PathFactory difficulty
            // 2.
            game.Press(Buttons.DPadUp, 1);
            game.Press(Buttons.DPadDown, 1);
            game.Press(Buttons.DPadDown, 1);
            game.Press(Buttons.Start, 1);
            // Start brings up the loading screen within the press's two frames, and level one
            // follows it.
            Assert.IsType<LoadingScreen>(game.Top);
            game.Until(() => game.Top is GameplayScreen);
            Assert.Equal(2, PathFactory.GetDifficulty());
            Assert.Equal(1, GameInfo.Instance.level);
        }

        [Fact]
        public void Pause_stops_the_level_resumes_it_where_it_was_and_quits_to_the_main_menu()
        {
            // This is a one-gunner level on pad one; thirty frames let it start before pausing.
            GameplayScreen level = GameFixture.Gameplay(1, PlayerType.GUNNER);
            game.Show(PlayerIndex.One, level);
            game.Frames(30);

            game.Press(Buttons.Start);
            Assert.IsType<PauseGameScreen>(game.Top);
            // The position is read from playerInfo, which must not change while the level is
            // paused and the stick is pushed.
            Vector2 at = GameInfo.Instance.playerInfo[0].position;
            Walk(30);
            Assert.Equal(at, GameInfo.Instance.playerInfo[0].position);

            // B resumes the same screen instance, and walking moves the player on from where it
            // stopped.
            game.Press(Buttons.B);
            game.Until(() => game.Top == level);
            Walk(30);
            Assert.True(GameInfo.Instance.playerInfo[0].position.X > at.X);

            game.Press(Buttons.Start);
            // A on the pause menu's first entry also resumes and clears GameInfo.pause; its second
            // entry quits to the main menu.
            game.Press(Buttons.A);
            game.Until(() => game.Top == level);
            Assert.False(GameInfo.Instance.pause);

            game.Press(Buttons.Start);
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.Until(() => game.Top is MainMenuScreen);
        }

        [Fact]
        public void Level_up_spends_the_points_of_a_completed_level_and_the_next_level_carries_them()
        {
            // Every player starts with no points and no upgrades, so the counts below come only
            // from this completed level.
            for (int i = 0; i < 4; i++)
            {
                PlayerInfo info = GameInfo.Instance.playerInfo[i];
                info.pointsLeft = info.firePower = info.lifePower = info.specialPower = 0;
            }
            game.Show(PlayerIndex.One, GameFixture.Gameplay(1, PlayerType.GUNNER, PlayerType.DEFENDER));
            // Marking the level complete is enough to bring the level-up screen, move
            // GameInfo.level to 2 and give pad two 5 points.
            GameInfo.Instance.levelCompleted = true;
            game.Until(() => game.Top is LevelUpScreen);
            game.Until(() => GameInfo.Instance.level == 2);
            Assert.Equal(5, GameInfo.Instance.playerInfo[1].pointsLeft);

            // Pad one: fire, special, then life until no point is left.
            foreach (Buttons b in new[] { Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.DPadDown,
                                          Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight })
                game.Press(b, 0);
            game.Press(Buttons.DPadDown, 1);
            game.Press(Buttons.DPadDown, 1);
            for (int i = 0; i < 5; i++)
                game.Press(Buttons.DPadRight, 1);
            // Pad one spends 1 on fire and 1 on special, leaving 3 for life, and its fourth right
            // on life finds no point left, which gives {0, 1, 1, 3}. Pad two puts all 5 into life.
            PlayerInfo one = GameInfo.Instance.playerInfo[0];
            Assert.Equal(new[] { 0, 1, 1, 3 }, new[] { one.pointsLeft, one.firePower, one.specialPower, one.lifePower });
            Assert.Equal(5, GameInfo.Instance.playerInfo[1].lifePower);

            // Start from pad one before pad two has confirmed keeps the screen, and so does Start
            // from pad two; only pad one's Start after both have confirmed moves on.
            game.Press(Buttons.A, 0);
            game.Press(Buttons.Start, 0);
            Assert.IsType<LevelUpScreen>(game.Top);
            game.Press(Buttons.A, 1);
            game.Press(Buttons.Start, 1);
            Assert.IsType<LevelUpScreen>(game.Top);
            game.Press(Buttons.Start, 0);
            Assert.IsType<LoadingScreen>(game.Top);
            game.Until(() => game.Top is GameplayScreen);
            // Max life is 120 plus 8 per life point: 120 + 3 × 8 = 144 for pad one and 120 + 5 × 8
            // = 160 for pad two.
            Assert.Equal(120 + 3 * 8, GameInfo.Instance.playerInfo[0].maxLife);
            Assert.Equal(120 + 5 * 8, GameInfo.Instance.playerInfo[1].maxLife);
        }

        [Fact]
        public void A_failed_level_shows_failure_then_replays_the_level_without_its_points()
        {
            // The player holds 200 points when the level starts; the 500 set after that stands for
            // points won in the try that fails.
            GameInfo.Instance.playerInfo[0].points = 200;
            GameInfo.Instance.playerInfo[0].pointsLeft = 0;
            GameplayScreen level = GameFixture.Gameplay(1, PlayerType.GUNNER);
            game.Show(PlayerIndex.One, level);
            Settle();
            GameInfo.Instance.playerInfo[0].points = 500;
            foreach (Player player in GameInfo.Instance.DrawableComponentList.OfType<Player>().ToList())
                player.Kill();

            // The failed picture is drawn at (300, 250) over the level.
            Texture2D failed = game.Game.Content.Load<Texture2D>("Sprites/levelFailed");
            // One pixel is taken from the middle of the failed picture and compared below with the
            // screen at the same spot.
            Color[] centre = new Color[1];
            failed.GetData(0, new Rectangle(failed.Width / 2, failed.Height / 2, 1, 1), centre, 0, 1);
            game.Frames(1);
            Color[] shot = Snapshot();
            Assert.Same(level, game.Top);
            // Rows are 1280 wide; with the picture's top-left at (300, 250), its middle is at x =
            // 300 + w/2, y = 250 + h/2.
            Assert.Equal(centre[0], shot[(250 + failed.Height / 2) * 1280 + 300 + failed.Width / 2]);
            game.Until(() => game.Top is LevelUpScreen);
            // A failed level earns no points to spend.
            Assert.Equal(0, GameInfo.Instance.playerInfo[0].pointsLeft);
            game.Until(() => game.Top is GameplayScreen);
            // A new gameplay screen opens for level one again, with the points back at the 200
            // held at its start.
            Assert.NotSame(level, game.Top);
            Assert.Equal(1, GameInfo.Instance.level);
            Assert.Equal(200, GameInfo.Instance.playerInfo[0].points);
        }

        static ChooseDifficultyScreen Difficulty()
        {
            // Only pad two plays, in the first slot; the class array has one entry per slot.
            PlayerIndex?[] players = { PlayerIndex.Two, null, null, null };
            return new ChooseDifficultyScreen(1, players, PlayerIndex.Two,
                new[] { PlayerType.GUNNER, PlayerType.SNIPER, PlayerType.MEDIC, PlayerType.DEFENDER });
        }

        /// <summary>
        /// Pad one's left stick pushed right for that many frames; players walk with the stick.
        /// </summary>
        void Walk(int frames)
        {
            VirtualGamePad.Pad(0).SetLeftStick(Vector2.UnitX);
            game.Frames(frames);
            VirtualGamePad.Pad(0).SetLeftStick(Vector2.Zero);
            // One more frame lets the game read the zero stick before the caller checks positions.
            game.Frames(1);
        }

        /// <summary>
        /// Under RunOneFrame, Game.Exit raises Exiting and the game goes on running.
        /// </summary>
        bool Quits(Action act)
        {
            bool quit = false;
            EventHandler<EventArgs> exiting = (sender, e) => quit = true;
            game.Game.Exiting += exiting;
            try
            {
                act();
                // Two frames give the press time to take effect and call Exit.
                game.Frames(2);
            }
            finally
            {
                // The handler is taken off in finally, so a later Exit cannot set this test's
                // flag.
                game.Game.Exiting -= exiting;
            }
            return quit;
        }

        /// <summary>
        /// Quitting unloaded the menu content, the menu sounds with it; the title screen loads
        /// them again as at start.
        /// </summary>
        void RestartMenuSound()
        {
            game.Show(null, new PressStartScreen());
        }

        void Settle()
        {
            // Waits, up to 600 frames, until no screen is still in a transition.
            game.Until(() => game.Screens.GetScreens().All(s => s.ScreenState == ScreenState.Active));
        }

        /// <summary>
        /// The next frame as drawn, as one number.
        /// </summary>
        long Frame()
        {
            return Hash(Snapshot(), new Rectangle(0, 0, 1280, 720));
        }

        /// <summary>
        /// The strip between the robot and the menu text, where only the arm is drawn.
        /// </summary>
        long Arm()
        {
            return Hash(Snapshot(), new Rectangle(500, 0, 170, 720));
        }

        static long Hash(Color[] pixels, Rectangle area)
        {
            // A polynomial hash over the packed pixels, taken row by row; it indexes rows 1280
            // wide, matching the buffer Snapshot returns.
            long hash = 17;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    hash = hash * 31 + pixels[y * 1280 + x].PackedValue;
            return hash;
        }

        Color[] Snapshot()
        {
            // The grabber takes part in one frame only and is then removed, so Pixels holds that
            // frame.
            BackBuffer grab = new BackBuffer(game.Game);
            game.Game.Components.Add(grab);
            game.Frames(1);
            game.Game.Components.Remove(grab);
            return grab.Pixels;
        }

        /// <summary>
        /// Reads the back buffer once every screen has drawn on it.
        /// </summary>
        sealed class BackBuffer : DrawableGameComponent
        {
            public Color[] Pixels;

            public BackBuffer(Game game)
                : base(game)
            {
                // The highest DrawOrder makes its Draw come after every other drawable component's
                // Draw in the frame.
                DrawOrder = int.MaxValue;
            }

            public override void Draw(GameTime gameTime)
            {
                // A new array is made on each draw, sized for the 1280×720 back buffer that Hash
                // and the failure test index into.
                Pixels = new Color[1280 * 720];
                GraphicsDevice.GetBackBufferData(Pixels);
            }
        }
    }
}
