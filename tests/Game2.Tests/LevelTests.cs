using System.Linq;
using Game2;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// Each level started as the game starts it, with two players on the stand-in pads one and
    /// two: they walk, jump and fight on its map, then reach its end.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        readonly GameFixture game;
        Level level;
        AssaultRifleBullet bullet;

        public LevelTests(GameFixture game)
        {
            this.game = game;
        }

        void Start(int id)
        {
            GameplayScreen screen = GameFixture.Gameplay(id, PlayerType.GUNNER, PlayerType.DEFENDER);
            // The controls picture shows on the first level of a game only.
            GameInfo.Instance.showLvl1Control = id == 1;
            GameInfo.Instance.showFinalScreen = false;
            for (int i = 0; i < 4; i++)
                GameInfo.Instance.playerInfo[i].points = 0;
            game.Show(PlayerIndex.One, screen);
            level = game.Level;
            bullet = null;
        }

        Player[] Players
        {
            get { return level.PlayerList.Where(p => p != null).ToArray(); }
        }

        void Both(Buttons buttons, bool down)
        {
            for (int i = 0; i < 2; i++)
                VirtualGamePad.Pad(i).SetButton(buttons, down);
        }

        void Stick(float x)
        {
            for (int i = 0; i < 2; i++)
                VirtualGamePad.Pad(i).SetLeftStick(new Vector2(x, 0));
        }

        /// <summary>
        /// The players stand on the ground, walk right, jump and land, then fire as they walk on
        /// until their shots hit something.
        /// </summary>
        void WalkJumpAndFight()
        {
            game.Until(() => Players.All(p => p.IsOnGround), 120);
            float x = Players[0].geom.position.X;
            float y = Players[0].geom.position.Y;
            Stick(1);
            game.Frames(20);
            Stick(0);
            Assert.True(Players[0].geom.position.X > x + 64);

            // A frame can hold several updates, so the top of the jump is looked for frame by
            // frame.
            float top = y;
            Both(Buttons.A, true);
            for (int i = 0; i < 20; i++)
            {
                game.Frames(1);
                top = System.Math.Min(top, Players.Max(p => p.geom.position.Y));
            }
            Assert.True(top < y - 20);
            Both(Buttons.A, false);
            game.Until(() => Players.All(p => p.IsOnGround), 240);

            Stick(1);
            Both(Buttons.X, true);
            game.Until(() => GameInfo.Instance.playerInfo[0].points + GameInfo.Instance.playerInfo[1].points > 0, 1500);
            Both(Buttons.X, false);
            Stick(0);
            Assert.True(Players.All(p => p.IsAlive));
        }

        /// <summary>
        /// Puts every player and the camera at x, as a respawn or the camera's own update does.
        /// </summary>
        void MoveTo(float x, float? y = null)
        {
            foreach (Player p in Players)
                p.geom.position = new Vector2(x, y ?? p.geom.position.Y);
            Camera.Instance.Position = new Vector2(x, y ?? Camera.Instance.Position.Y);
        }

        /// <summary>
        /// Calls the collision handler of every active geom of the boss part T with a player
        /// bullet of the given damage, as the physics manager does when a shot lands.
        /// </summary>
        int Shoot<T>(float damage)
        {
            if (bullet == null)
                bullet = new AssaultRifleBullet(Vector2.Zero, Vector2.UnitX, damage, 0, 0, 1, 1000, 0);
            bullet.damage = damage;
            Geom[] parts = PhysicManager.Instance.geomList.Where(g => g.tag is T && g.Active && g.OnCollision != null).ToArray();
            foreach (Geom part in parts)
                part.OnCollision(part, bullet.geom);
            return parts.Length;
        }

        /// <summary>
        /// Shoots the boss part T on every frame until it can be hit.
        /// </summary>
        void ShootWhenActive<T>(int maxFrames)
        {
            for (int i = 0; Shoot<T>(10000) == 0; i++)
            {
                Assert.True(i < maxFrames, typeof(T).Name + " was never hit");
                game.Frames(1);
            }
        }

        void CompletedThen<TScreen>()
        {
            game.Until(() => GameInfo.Instance.levelCompleted, 2400);
            game.Until(() => game.Top is TScreen, 600);
        }

        [Fact]
        public void Level_1_shows_the_controls_then_ends_at_its_right_edge()
        {
            Start(1);
            float x = Players[0].geom.position.X;
            Stick(1);
            game.Frames(20);
            Assert.Equal(x, Players[0].geom.position.X);
            Stick(0);
            game.Press(Buttons.A);

            WalkJumpAndFight();
            MoveTo(15900);
            Stick(1);
            CompletedThen<LevelUpScreen>();
            Stick(0);
        }

        [Fact]
        public void Level_2_bridge_falls_when_its_trigger_is_shot_and_the_monkey_ends_it()
        {
            Start(2);
            WalkJumpAndFight();

            MoveTo(6200);
            Assert.Equal(TileCollision.Passable, level.tiles[100, 18].Collision);
            Both(Buttons.X, true);
            game.Until(() => level.tiles[100, 18].Collision == TileCollision.Impassable, 600);
            Both(Buttons.X, false);
            Stick(1);
            game.Until(() => Players.All(p => p.geom.position.X > 7100 && p.IsOnGround), 600);
            Assert.True(Players.All(p => p.IsAlive));

            MoveTo(18200);
            Stick(0);
            ShootWhenActive<EnemyMonkey>(300);
            CompletedThen<LevelUpScreen>();
        }

        [Fact]
        public void Level_3_helicopter_ends_it_and_the_trial_goes_back_to_the_main_menu()
        {
            Guide.IsTrialMode = true;
            Start(3);
            WalkJumpAndFight();

            MoveTo(3400);
            ShootWhenActive<HelicoShooter>(1200);
            ShootWhenActive<HelicoSpawner>(10);
            ShootWhenActive<Helico>(120);
            CompletedThen<MainMenuScreen>();
        }

        [Fact]
        public void Level_4_players_come_down_with_parachutes_to_its_end()
        {
            Start(4);
            WalkJumpAndFight();

            // Hops that each land within a second open no parachute, however many there are.
            for (int i = 0; i < 3; i++)
            {
                bool parachute = false;
                game.Press(Buttons.A);
                Assert.False(Players[0].IsOnGround);
                game.Until(() => (parachute |= Players[0].MaxFallSpeed == 150) || Players[0].IsOnGround, 60);
                Assert.False(parachute);
            }

            Stick(1);
            game.Until(() => Players.All(p => !p.IsOnGround), 300);
            Stick(0);
            game.Until(() => Players.All(p => p.MaxFallSpeed == 150), 120);
            float y = Players[0].geom.position.Y;
            game.Frames(30);
            Assert.True(Players[0].geom.position.Y > y);

            MoveTo(Players[0].geom.position.X, 11500);
            CompletedThen<LevelUpScreen>();
            Assert.True(Players.All(p => p.IsAlive && p.IsOnGround));
        }

        [Fact]
        public void Level_5_ends_past_x_16128()
        {
            Start(5);
            WalkJumpAndFight();

            MoveTo(15900);
            Stick(1);
            CompletedThen<LevelUpScreen>();
            Stick(0);
        }

        [Fact]
        public void Level_6_tank_ends_it()
        {
            Start(6);
            WalkJumpAndFight();

            MoveTo(18450);
            ShootWhenActive<Tank>(1500);
            CompletedThen<LevelUpScreen>();
        }

        [Fact]
        public void Level_7_spider_ends_it()
        {
            Start(7);
            WalkJumpAndFight();

            MoveTo(16400);
            ShootWhenActive<Spider>(1500);
            CompletedThen<LevelUpScreen>();
        }

        [Fact]
        public void Level_8_head_ends_it_with_the_final_picture_then_the_credits()
        {
            Start(8);
            WalkJumpAndFight();

            MoveTo(17400);
            ShootWhenActive<Eye>(1200);
            // The left ear comes in half a second after the rest of the head.
            game.Until(() => Shoot<EarShooter>(10000) == 0 && GameInfo.Instance.showFinalScreen, 1200);
            game.Press(Buttons.A);
            game.Until(() => game.Top is CreditsScreen, 600);
        }
    }
}
