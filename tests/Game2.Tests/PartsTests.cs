/*
 * Drives a running game through the shared GameFixture to check three pieces as play uses them: a
 * blood emitter's particles under gravity and lifetime, bulk changes on a smoke emitter, the
 * loading screen swapping one set of screens for another, and a sniper's shots with and without
 * its laser sight. Each test first starts a level or shows screens, then advances whole frames and
 * inspects state, reading inner fields such as an emitter's particle list by name through
 * GameFixture.Get. Tests in the "Game" collection share one GameFixture and xUnit runs them one
 * after another, so each test sets up the level or screens it needs.
 */
using System.Collections.Generic;
using System.Linq;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// Particles, the difficulty, the loading screen and the sniper, as the game uses them.
    /// </summary>
    [Collection("Game")]
    public class PartsTests
    {
        readonly GameFixture game;

        public PartsTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void An_emitters_particles_age_move_fall_and_are_gone_at_their_lifetime()
        {
            game.StartLevel(1, PlayerType.GUNNER);
            Emitter blood = ParticleManager.Instance.bloodEmitter;
            // Reset places the burst at (500, 500); particles[0] is read right after Start, so the
            // test expects Start to have filled the list.
            blood.Reset(new Vector2(500, 500), Vector2.Zero);
            blood.Start();
            List<Particle> particles = GameFixture.Get<List<Particle>>(blood, "particles");
            Particle particle = particles[0];
            // Vector2 is a struct, so these copies keep the starting values to compare with after
            // the frames run.
            Vector2 position = particle.Position;
            Vector2 velocity = particle.Velocity;

            // Six frames at the game's step of about 1/60 s give an age near 0.1 s, hence the 0.09
            // to 0.11 range.
            game.Frames(6);
            Assert.InRange(particle.Age, 0.09f, 0.11f);
            // Only gravity changes velocity: X holds to three decimals, while Y must grow by 70
            // times Age, about 7 pixels per second after 0.1 s.
            Assert.Equal(velocity.X, particle.Velocity.X, 3);
            // Blood has gravity: 70 pixels per second squared pulls it down.
            Assert.Equal(velocity.Y + 70 * particle.Age, particle.Velocity.Y, 1);
            Assert.NotEqual(position, particle.Position);

            // The blood emitter lives half a second, then stops itself.
            game.Frames(30);
            // Thirty-six frames in all, about 0.6 s, run past the half-second life, so the list is
            // empty and the emitter has stopped itself.
            Assert.Empty(particles);
            Assert.False(blood.IsStarted);

            // Moving them or changing their life reaches every particle there is, however many
            // bursts were added or have gone.
            SmokeEmitter smoke = new SmokeEmitter(blood.Texture, Vector2.Zero, 0.5f, 3, 30);
            smoke.ChangePosition(Vector2.One);
            smoke.Reset(Vector2.Zero, Vector2.Zero);
            smoke.Reset(Vector2.Zero, Vector2.Zero);
            smoke.ChangePosition(new Vector2(7, 8));
            smoke.ChangeLifeTime(2);
            List<Particle> puffs = GameFixture.Get<List<Particle>>(smoke, "particles");
            Assert.Equal(6, puffs.Count);
            Assert.All(puffs, p => Assert.True(p.Position == new Vector2(7, 8) && p.LifeTime == 2));
        }

        [Fact]
        public void LoadingScreen_leaves_exactly_the_new_screens_in_order()
        {
            // A main menu over a background is the state that the load has to clear away.
            game.Show(PlayerIndex.One, new BackGroundScreen(), new MainMenuScreen(PlayerIndex.One));
            BackGroundScreen background = new BackGroundScreen();
            CreditsScreen credits = new CreditsScreen(PlayerIndex.Two);

            // The new screens go to player Two, so the check on credits shows that Load hands them
            // that controlling player.
            LoadingScreen.Load(game.Screens, true, PlayerIndex.Two, background, credits);
            // Frames run until neither the loading screen nor the old menu remains; Assert.Equal
            // then compares the sequences in order, so the background must come first and nothing
            // else may remain.
            game.Until(() => !game.Screens.GetScreens().Any(s => s is LoadingScreen || s is MainMenuScreen));
            Assert.Equal(new GameScreen[] { background, credits }, game.Screens.GetScreens());
            Assert.Equal(PlayerIndex.Two, credits.ControllingPlayer);
        }

        [Fact]
        public void A_sniper_fires_its_rifle_and_its_laser_sight_makes_the_shots_hit_harder()
        {
            Level level = game.StartLevel(1, PlayerType.SNIPER);
            Player sniper = level.PlayerList[0];
            Assert.IsType<Sniper>(sniper);
            Weapon rifle = GameFixture.Get<Weapon>(sniper, "weapon");
            game.Frames(30);

            game.Press(Buttons.X);
            // One press gives exactly one live bullet, carrying the rifle's own damage.
            Bullet shot = Assert.Single(rifle.activeBulletList);
            Assert.True(shot.Active);
            Assert.Equal(rifle.bulletDamage, shot.damage);

            game.Press(Buttons.B);
            LaserSight laser = Assert.IsType<LaserSight>(sniper.special);
            Assert.True(laser.Active);
            game.Press(Buttons.X);
            // The laser shot is the newest bullet, at the end of the list, and takes its damage
            // from the laser rather than the rifle.
            Bullet special = rifle.activeBulletList.Last();
            Assert.Equal(laser.damage, special.damage);
            Assert.True(laser.damage > rifle.bulletDamage);
        }
    }
}
