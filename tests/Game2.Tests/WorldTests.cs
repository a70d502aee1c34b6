/*
 * Plays real levels through GameFixture and checks what their parts do: enemies and their states,
 * the bosses, barrels, power-ups, pics, wires, particles and sound volumes. Each test starts a
 * level, then steps whole frames or calls one part's own Update or a state's Execute, reading and
 * writing fields by name through GameFixture.Get and Set. Hits and Has measure damage frame by
 * frame while holding the player at full life, Roll forces the outcome of a random draw, and Near
 * compares positions within a tolerance. Tests that change GameInfo.Instance volumes put them back
 * in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// What the levels hold, played as GameplayScreen runs it: the enemies and bosses, the
    /// explosives, power-ups, pics and wires, and the particles and sound they start.
    /// </summary>
    [Collection("Game")]
    public class WorldTests
    {
        /// <summary>
        /// The fixture shared by every test in the "Game" collection; its game and singletons
        /// persist from test to test.
        /// </summary>
        readonly GameFixture game;
        /// <summary>
        /// One update at 60 a second, about 16.67 ms elapsed, for Update and Execute calls made
        /// outside the game loop.
        /// </summary>
        static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(1000 / 60.0));
        /// <summary>
        /// A 100 ms step, so five Execute calls cover a 500 ms interval.
        /// </summary>
        static readonly GameTime tenth = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

        public WorldTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Shorthand so tests can read and write fields by name without writing GameFixture each
        /// time.
        /// </summary>
        static T Get<T>(object owner, string field)
        {
            return GameFixture.Get<T>(owner, field);
        }

        static void Set(object owner, string field, object value)
        {
            GameFixture.Set(owner, field, value);
        }

        /// <summary>
        /// A roll that always comes out at the top (or the bottom) of its range.
        /// </summary>
        class Roll : Random
        {
            /// <summary>
            /// True rolls every draw to the top of its range, false to the bottom.
            /// </summary>
            readonly bool top;
            public Roll(bool top) { this.top = top; }
            /// <summary>
            /// Next(maxValue) gives maxValue - 1 or 0, and Next(minValue, maxValue) gives maxValue
            /// - 1 or minValue; Next() and NextDouble are not overridden and still roll as Random
            /// does.
            /// </summary>
            public override int Next(int maxValue) { return top ? maxValue - 1 : 0; }
            public override int Next(int minValue, int maxValue) { return top ? maxValue - 1 : minValue; }
        }

        /// <summary>
        /// Points within a distance of each other count as equal.
        /// </summary>
        class Near : IEqualityComparer<Vector2>
        {
            /// <summary>
            /// Largest distance at which two points still count as equal: with 5, (0, 0) and (3, 4)
            /// are equal, (0, 0) and (4, 4) are not.
            /// </summary>
            readonly float tolerance;
            public Near(float tolerance) { this.tolerance = tolerance; }
            public bool Equals(Vector2 a, Vector2 b) { return Vector2.Distance(a, b) <= tolerance; }
            /// <summary>
            /// A constant hash makes hash-based callers fall back to Equals; the relation isn't
            /// transitive, so the comparer suits pairwise checks such as Assert.Equal.
            /// </summary>
            public int GetHashCode(Vector2 v) { return 0; }
        }

        /// <summary>
        /// Calls a part's own Update as many times as the game would, to skip a long wait.
        /// </summary>
        static void Skip(Action<GameTime> update, Func<bool> until, int max)
        {
            // Stops as soon as until holds, so max is only a ceiling; until is checked before each
            // update.
            for (int i = 0; i < max && !until(); i++)
                update(frame);
            // Checked once more after the loop, so reaching the condition on the very last allowed
            // update still passes.
            Assert.True(until(), "not reached within " + max + " updates");
        }

        /// <summary>
        /// Steps the game, keeping the player at full life, and lists the life he lost frame by frame.
        /// </summary>
        List<float> Hits(Player player, int frames, Func<bool> until = null)
        {
            // Only frames with a loss are recorded, so the count is the number of hit frames, not
            // of frames run.
            List<float> hits = new List<float>();
            // until is checked before each frame and a null until runs all of them; Hits(p, 300,
            // cond) stops at the first frame after which cond holds.
            for (int i = 0; i < frames && (until == null || !until()); i++)
            {
                // Restoring life before every frame makes the difference after it exactly that
                // frame's damage, with no build-up across frames.
                player.life = player.maxLife;
                game.Frames(1);
                if (player.life < player.maxLife)
                    hits.Add(player.maxLife - player.life);
            }
            // Leaves the player whole for whatever the test does next.
            player.life = player.maxLife;
            return hits;
        }

        /// <summary>
        /// Whether a frame took this damage, alone or with up to the given contact damage besides.
        /// </summary>
        static bool Has(List<float> hits, float damage, float besides = 0)
        {
            // Accepts a frame loss from just under damage to just over damage plus besides;
            // Has(hits, 4, 0.4f) accepts anything above 3.99 and below 4.41.
            return hits.Any(h => h > damage - 0.01f && h < damage + besides + 0.01f);
        }

        /// <summary>
        /// Puts every player at x and the camera's x over it, keeping each y; empty player slots
        /// are skipped.
        /// </summary>
        void MoveTo(Level level, float x)
        {
            foreach (Player p in level.PlayerList.Where(p => p != null))
                p.geom.position.X = x;
            Camera.Instance.Position = new Vector2(x, Camera.Instance.Position.Y);
        }

        /// <summary>
        /// Lists sound instances straight from the audio assembly's internal pool, both the playing
        /// and the pooled ones, so a test can find a sound by its volume; it relies on those
        /// non-public static field names.
        /// </summary>
        static IEnumerable<SoundEffectInstance> Sounds()
        {
            Type pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            foreach (string list in new[] { "_playingInstances", "_pooledInstances" })
                foreach (SoundEffectInstance sound in (List<SoundEffectInstance>)pool.GetField(list, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
                    yield return sound;
        }

        /// <summary>
        /// Puts a player's body (centred 15 left of and 20 below his position) just ahead of a shot in
        /// flight, as if he had stepped into its line.
        /// </summary>
        static void IntoLine(Player player, Bullet shot)
        {
            // Example: a shot at (100, 200) moving along (0, 1) puts the player at (115, 220), so
            // his body centre is at (100, 240), 40 ahead of the shot; the direction is normalised,
            // so its length doesn't matter.
            player.geom.position = shot.geom.position + Vector2.Normalize(shot.direction) * 40 + new Vector2(15, -20);
        }

        static State Current(Enemy enemy)
        {
            // The enemy's present state object, so a test can call that state's Execute directly.
            return Get<State>(enemy, "currentState");
        }

        static Vector2 LastParticle(Emitter emitter)
        {
            // Position of the newest particle the emitter holds; Last throws
            // InvalidOperationException when the list is empty.
            return Get<List<Particle>>(emitter, "particles").Last().Position;
        }

        // 7. Enemies

        [Fact]
        public void Enemies_go_for_the_player_or_hold_fire_at_him_and_die_under_his_fire_for_points()
        {
            // Level 1 with one gunner only, so every hit recorded below comes from these enemies.
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            // Positions are in tile columns and rows, the units the barrel test gets from X / 64.
            EnemyGunner soldier = new EnemyGunner(level, 17, 17);
            EnemySniper sniper = new EnemySniper(level, 19, 17);
            Artillery artillery = new Artillery(level, 20, 17);
            EnemyFlyer flyer = new EnemyFlyer(level, 22, 10);
            EnemyRunner runner = new EnemyRunner(level, 25, 17);
            Enemy[] enemies = { soldier, sniper, artillery, flyer, runner };
            foreach (Enemy enemy in enemies)
                level.CreateEnemy(enemy);
            // Where each enemy started, to tell those that moved from those that held their place.
            Vector2[] start = enemies.Select(e => e.geom.position).ToArray();
            // One flag for each of the first four enemies; the runner has no gun to check.
            bool[] fired = new bool[4];

            // They come on or hold their place, and each one that has a gun fires at the gunner.
            List<float> hits = new List<float>();
            // Ends once all four have fired and the gunner has taken at least one hit, or after
            // 300 frames.
            for (int f = 0; f < 300 && !(fired.All(x => x) && hits.Count > 0); f++)
            {
                hits.AddRange(Hits(gunner, 1));
                for (int i = 0; i < 4; i++)
                    fired[i] |= enemies[i].weapon.activeBulletList.Count > 0;
            }
            Assert.True(fired.All(f => f));
            Assert.NotEmpty(hits);
            // Soldier, flyer and runner have moved left by more than 100, 200 and 100; sniper and
            // artillery sit exactly where they were placed.
            Assert.True(soldier.geom.position.X < start[0].X - 100);
            Assert.Equal(start[1], sniper.geom.position);
            Assert.Equal(start[2], artillery.geom.position);
            Assert.True(flyer.geom.position.X < start[3].X - 200);
            Assert.True(runner.geom.position.X < start[4].X - 100);

            // A flyer right over its target aims at nothing and fires straight ahead.
            Weapon gun = new EnemyFlyerRifle(8, 1000, 6, 6, 8, 1, 9000);
            gun.Update(frame, flyer.geom.position, Vector2.Zero, Vector2.Zero, -1);
            gun.Fire();
            // The shot is looked for only after an Update has followed Fire.
            gun.Update(frame, flyer.geom.position, Vector2.Zero, Vector2.Zero, -1);
            Bullet straight = Assert.Single(gun.activeBulletList);
            // Straight ahead comes out as about (-1, 0).
            Assert.InRange(straight.direction.X, -1.5f, -0.5f);
            Assert.InRange(straight.direction.Y, -0.5f, 0.5f);

            // The gunner holds his fire on them until every one on the ground is dead.
            Enemy[] ground = { soldier, sniper, artillery, runner };
            // Holding X keeps the gunner firing for up to 900 frames, until every ground enemy is
            // dead; the flyer is left out of the condition.
            VirtualGamePad.Pad(0).Press(Buttons.X);
            Hits(gunner, 900, () => ground.All(e => !e.alive));
            VirtualGamePad.Pad(0).Release(Buttons.X);
            // Dead means both alive false and the body's geom switched off.
            Assert.All(ground, e => Assert.False(e.alive || e.geom.Active));
            int points = GameInfo.Instance.playerInfo[0].points;
            // Four ground kills at 33 each give 132; more kills may count too, as long as each is
            // worth 33.
            Assert.True(points >= 33 * 4 && points % 33 == 0);
        }

        /// <summary>
        /// Drives the chase and attack states by calling Execute directly, moving the players by
        /// hand through GameInfo.Instance.playerInfo.
        /// </summary>
        [Fact]
        public void A_walking_enemy_chases_the_nearest_living_player_in_range_and_a_gunner_attacks_then_runs_with_its_gun_stopped()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.DEFENDER);
            game.Frames(2);
            PlayerInfo[] info = GameInfo.Instance.playerInfo;
            EnemyGunner soldier = new EnemyGunner(level, 40, 17);
            Vector2 at = soldier.geom.position;
            // A new EnemyGunner starts in RunToTargetState.
            RunToTargetState chase = Assert.IsType<RunToTargetState>(Current(soldier));
            // Fixes the state's change interval at 1000 for the rest of the test.
            Set(chase, "changeStateInterval", 1000f);

            // The nearer player is on the right: the gunner speeds up that way, to at most 0.75.
            info[0].position = at + new Vector2(-1000, 0);
            info[1].position = at + new Vector2(600, 0);
            for (int i = 0; i < 9; i++)
                chase.Execute(frame, soldier);
            // Nine calls from rest give 0.18, so each call adds 0.02 toward the target's side.
            Assert.Equal(0.18f, soldier.movement, 3);
            Assert.Equal(info[1].position, soldier.target);
            soldier.movement = 0.74f;
            // From 0.74 one more step would reach 0.76; the cap holds it at 0.75.
            chase.Execute(frame, soldier);
            Assert.Equal(0.75f, soldier.movement);

            // A dead player is no target, nor is one 1500 away or more.
            info[1].alive = false;
            // With player two dead the target flips to player one on the left, and speed falls one
            // step, 0.75 to 0.73, instead of turning at once.
            chase.Execute(frame, soldier);
            Assert.Equal(info[0].position, soldier.target);
            Assert.Equal(0.73f, soldier.movement, 3);
            info[0].position = at + new Vector2(-1500, 0);
            // Out of range, no step is taken and speed stays at 0.73.
            chase.Execute(frame, soldier);
            Assert.Equal(0.73f, soldier.movement, 3);

            // In range for its delay, the gunner turns to attack: it fires at the player, facing him.
            info[0].position = at + new Vector2(-300, 40);
            // Seven calls at 300 left and 40 up are not yet enough to leave the chase.
            for (int i = 0; i < 7; i++)
                chase.Execute(frame, soldier);
            Assert.Same(chase, Current(soldier));
            // Up to 60 more calls, stopping the moment the state changes.
            for (int i = 0; i < 60 && Current(soldier) == chase; i++)
                chase.Execute(frame, soldier);
            AttackState attack = Assert.IsType<AttackState>(Current(soldier));
            attack.Execute(frame, soldier);
            Assert.True(Get<bool>(soldier.weapon, "isFiring"));
            // firingDirection is the raw offset to the player, not normalised, and side -1 faces
            // left.
            Assert.Equal(new Vector2(-300, 40), soldier.firingDirection);
            Assert.Equal(-1, soldier.side);

            // Nobody within 1150: it holds its fire.
            info[0].position = at + new Vector2(-1200, 0);
            attack.Execute(frame, soldier);
            Assert.False(Get<bool>(soldier.weapon, "isFiring"));
            // Holding fire clears firingDirection as well as isFiring.
            Assert.Equal(Vector2.Zero, soldier.firingDirection);

            // After its own delay it runs again, and its gun stays stopped on the run.
            info[0].position = at + new Vector2(-300, 0);
            Set(attack, "changeStateInterval", 500f);
            // Five 100 ms steps reach the 500 ms interval, and the fifth call switches back to
            // running.
            for (int i = 0; i < 5; i++)
                attack.Execute(tenth, soldier);
            Assert.IsType<RunToTargetState>(Current(soldier));
            Assert.False(Get<bool>(soldier.weapon, "isFiring"));
        }

        /// <summary>
        /// Drives RunAwayState by hand: speed steps of 0.02 away from a player inside 500, and a
        /// state change that leaves the runner still.
        /// </summary>
        [Fact]
        public void RunAwayState_backs_away_from_the_nearest_player_within_500_and_Exit_stops_the_enemy()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            game.Frames(2);
            EnemyRunner runner = new EnemyRunner(level, 40, 17);
            RunAwayState away = new RunAwayState();
            runner.ChangeState(away);
            GameInfo.Instance.playerInfo[0].position = runner.geom.position + new Vector2(400, 0);
            // Player 400 to the right: fifty steps of 0.02 would give -1, and the cap holds it at
            // -0.75, moving away leftward.
            for (int i = 0; i < 50; i++)
                away.Execute(frame, runner);
            Assert.Equal(-0.75f, runner.movement);
            GameInfo.Instance.playerInfo[0].position = runner.geom.position + new Vector2(-499, 0);
            // Player 499 to the left is inside 500: the runner turns, one step from -0.75 to
            // -0.73.
            away.Execute(frame, runner);
            Assert.Equal(-0.73f, runner.movement, 3);
            GameInfo.Instance.playerInfo[0].position = runner.geom.position + new Vector2(-500, 0);
            // At exactly 500 nothing changes, so the range is strictly under 500.
            away.Execute(frame, runner);
            Assert.Equal(-0.73f, runner.movement, 3);
            // Changing to IdleState is what leaves the runner with zero movement.
            runner.ChangeState(new IdleState());
            Assert.Equal(0, runner.movement);
        }

        /// <summary>
        /// Calls the sniper's collision handler directly with other objects' geoms, in place of
        /// physics contacts.
        /// </summary>
        [Fact]
        public void What_touches_an_enemy_sets_its_life_and_it_dies_once_leaving_a_power_up_on_a_high_roll()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            game.Frames(2);
            EnemySniper sniper = new EnemySniper(level, 40, 17);
            Geom body = sniper.geom;
            // Starting life; every expected value below is derived from it.
            float life = Get<float>(sniper, "life");

            // A blown-up barrel takes 70 / distance; a medic's healing shot gives 1.
            Barrel barrel = new Barrel(38, 17);
            // Damage falls with distance: centres 128 apart would take 70 / 128, about 0.547.
            float distance = (barrel.geom.position - body.position).Length();
            body.OnCollision(body, barrel.geom);
            Assert.Equal(life - 70 / distance, Get<float>(sniper, "life"), 3);
            // The healing shot adds 1 to what the blast left, and the sniper stays alive.
            HealingGunBullet heal = new HealingGunBullet(Vector2.Zero, Vector2.Zero, 3, 8, 0, 1, 1000, 0);
            body.OnCollision(body, heal.geom);
            Assert.Equal(life - 70 / distance + 1, Get<float>(sniper, "life"), 3);
            Assert.True(sniper.alive);

            // A pic kills it: it stops firing, and a roll of 26 to 29 out of 30 drops a power-up.
            PowerUp[] powerUps = Get<PowerUp[]>(level, "powerUps");
            Pic pic = new Pic(40, 10);
            // Fires first, so the death can be seen to stop the weapon.
            sniper.weapon.Fire();
            // The top roll puts the drop draw in its dropping range, so a power-up is sure.
            Set(sniper, "random", new Roll(true));
            body.OnCollision(body, pic.geom);
            Assert.False(sniper.alive);
            Assert.False(body.Active);
            Assert.Equal(0, Get<float>(sniper, "life"));
            Assert.IsType<DeadState>(Current(sniper));
            Assert.False(Get<bool>(sniper.weapon, "isFiring"));
            PowerUp drop = Assert.Single(powerUps, p => p.active);
            // The power-up appears 30 above the body's position.
            Assert.Equal(body.position - new Vector2(0, 30), Get<Geom>(drop, "geom").position);

            // Dead, it takes no more and dies no second time.
            body.OnCollision(body, pic.geom);
            Assert.Single(powerUps, p => p.active);

            EnemyRunner runner = new EnemyRunner(level, 44, 17);
            // The bottom roll means this death drops nothing, so the count of active power-ups
            // stays at one.
            Set(runner, "random", new Roll(false));
            runner.geom.OnCollision(runner.geom, pic.geom);
            Assert.False(runner.alive);
            Assert.Single(powerUps, p => p.active);
        }

        /// <summary>
        /// Level 2's monkey, played through whole frames.
        /// </summary>
        [Fact]
        public void The_monkey_wakes_when_the_players_pass_18000_runs_at_them_and_hurts_the_one_it_meets()
        {
            Level level = game.StartLevel(2, PlayerType.GUNNER, PlayerType.DEFENDER);
            EnemyMonkey monkey = Get<EnemyMonkey>(level, "monkey");
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            // Asleep before the players come near.
            Assert.False(monkey.active);
            // 18800 lies past the 18000 point that wakes it.
            MoveTo(level, 18800);
            game.Frames(2);
            Assert.True(monkey.active && monkey.geom.Active);
            float x = monkey.geom.position.X;
            // Up to 300 frames, ending when the monkey's rectangle meets the gunner's.
            Hits(gunner, 300, () => monkey.geom.Rectangle.Intersects(gunner.geom.Rectangle));
            Assert.True(monkey.geom.position.X < x - 200);
            // Once in contact, a frame takes 0.8.
            Assert.True(Has(Hits(gunner, 3), 0.8f));
        }

        [Fact]
        public void The_helicopters_shooters_fire_down_on_the_players_and_its_spawners_sweep_into_them()
        {
            Level level = game.StartLevel(3, PlayerType.GUNNER, PlayerType.DEFENDER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            // Kills the level's own enemies so only the helicopter can hurt the gunner.
            foreach (Enemy enemy in Get<List<Enemy>>(level, "enemies"))
                enemy.Die();
            MoveTo(level, 3400);
            game.Frames(1);
            // Kept so the gunner can go back there after being put in the shot's line.
            Vector2 stand = gunner.geom.position;
            Helico helico = Get<Helico>(level, "helico");
            Assert.True(helico.active);
            HelicoShooter shooter = Get<HelicoShooter>(helico, "shooterLeft");
            // Runs the helicopter's own Update, up to 800 times, until its left shooter switches
            // on.
            Skip(helico.Update, () => shooter.geom.Active, 800);
            // The smoke emitter sits 150 right and 50 down from the helicopter's position.
            Assert.Equal(Get<Vector2>(helico, "position") + new Vector2(150, 50), Get<Vector2>(ParticleManager.Instance.helicoSmokeEmitter1, "position"));

            Bullet shot = shooter.weapon.activeBulletList.First(b => b.Active);
            // Waits up to 60 frames for the shot to get 150 below the shooter before moving the
            // gunner into its path.
            game.Until(() => shot.geom.position.Y > shooter.geom.position.Y + 150, 60);
            IntoLine(gunner, shot);
            Assert.True(Has(Hits(gunner, 10), shooter.weapon.bulletDamage));

            // A spawner comes out in a puff of smoke, dives and sweeps back across at the
            // players' height.
            HelicoSpawner side = Get<HelicoSpawner>(helico, "spawnerLeft");
            Spawner spawner = Get<List<Spawner>>(side, "spawners")[0];
            // Interval 0 lets the spawner come out within two updates.
            Set(side, "interval", 0);
            Skip(helico.Update, () => spawner.geom.Active, 2);
            Assert.Equal(spawner.geom.position, LastParticle(ParticleManager.Instance.spawnerSmokeEmitter), new Near(5));
            gunner.geom.position = stand;
            // Step 2 is the sweep; waits for it to come within 300 left of the gunner.
            Skip(helico.Update, () => Get<int>(spawner, "step") == 2 && spawner.geom.position.X > gunner.geom.position.X - 300, 1200);
            // Records hits until the spawner is 100 past the gunner; a frame of 0.5 must be among
            // them.
            List<float> hits = Hits(gunner, 200, () => spawner.geom.position.X > gunner.geom.position.X + 100);
            Assert.True(Has(hits, 0.5f));
        }

        [Fact]
        public void The_tank_burns_the_players_and_its_grenade_and_rifle_shots_hit_one_in_their_line()
        {
            Level level = game.StartLevel(6, PlayerType.GUNNER, PlayerType.DEFENDER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            MoveTo(level, 18450);
            game.Frames(1);
            Tank tank = Get<Tank>(level, "tank");
            Geom hull = Get<Geom>(tank, "geom");
            // The tank's own Update, up to 1500 times, until its hull geom is on.
            Skip(tank.Update, () => hull.Active, 1500);
            FlameThrower flame = Get<FlameThrower>(tank, "flameThrower");
            TankGrenade grenade = Get<TankGrenade>(tank, "grenade");
            TankRifle rifle = Get<TankRifle>(tank, "gun");
            // Zero intervals make the flamethrower and grenade go on the next frames.
            Set(tank, "flamethrowerInterval", 0);
            Set(tank, "grenadeInterval", 0);

            // The flame takes 0.4 in a frame.
            Assert.True(Has(Hits(gunner, 3), 0.4f));
            Assert.True(flame.geom.Active);
            Assert.True(Get<bool>(grenade, "isGrenadeLaunched"));
            // The grenade's smoke emitter follows the grenade's position.
            Assert.Equal(Get<Vector2>(grenade, "position"), Get<Vector2>(ParticleManager.Instance.grenadeSmokeEmitter, "position"));
            game.Until(() => Get<bool>(grenade, "isExploded"), 80);
            // A burst shot heading mostly down, direction Y above 0.5, is picked to put the gunner
            // in its line.
            IntoLine(gunner, Get<List<Bullet>>(grenade, "activeBulletList").First(b => b.Active && b.direction.Y > 0.5f));
            // The shot takes 4, and up to 0.4 more when the flame touches him the same frame.
            Assert.True(Has(Hits(gunner, 10), 4, 0.4f));

            // Waits for the flame to end and a rifle shot more than 300 left of the hull, so the
            // rifle's hit comes without flame damage.
            game.Until(() => !flame.geom.Active && rifle.activeBulletList.Any(b => b.geom.position.X < hull.position.X - 300), 400);
            IntoLine(gunner, rifle.activeBulletList.First(b => b.geom.position.X < hull.position.X - 300));
            Assert.True(Has(Hits(gunner, 10), rifle.bulletDamage));

            // Every grenade's blast lasts half a second at 6 times the grenade's size.
            Geom blast = Get<Geom>(grenade, "geom");
            // Lets any blast still going end first, so the width read next is the grenade's normal
            // size.
            Hits(gunner, 40, () => !blast.Active);
            Assert.False(blast.Active);
            float size = blast.width;
            // Done twice: relaunched, 25 frames after exploding (under half a second) the blast is
            // six times wider, a width of 20 becoming 120, and within 10 more frames it ends at
            // its own size.
            for (int i = 0; i < 2; i++)
            {
                Set(tank, "grenadeInterval", 0);
                Hits(gunner, 80, () => Get<bool>(grenade, "isExploded"));
                Hits(gunner, 25);
                Assert.True(blast.Active);
                Assert.Equal(6 * size, blast.width, 3);
                Hits(gunner, 10, () => !blast.Active);
                Assert.Equal(size, blast.width, 3);
            }
        }

        [Fact]
        public void The_spiders_grenade_bursts_into_shots_that_hit_a_player_and_its_mini_spiders_run_into_them()
        {
            Level level = game.StartLevel(7, PlayerType.GUNNER, PlayerType.DEFENDER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            MoveTo(level, 16400);
            game.Frames(1);
            // The gunner's floor height before any moving, to put him back on it later.
            float ground = gunner.geom.position.Y;
            Spider spider = Get<Spider>(level, "spider");
            Assert.True(spider.active);
            // The spider's Update runs until arriveStep turns false.
            Skip(spider.Update, () => !Get<bool>(spider, "arriveStep"), 1300);
            SpiderGrenade grenade = Get<SpiderGrenade>(spider, "spiderGrenade");
            Skip(spider.Update, () => Get<bool>(grenade, "isExploded"), 100);
            List<Bullet> burst = Get<List<Bullet>>(grenade, "activeBulletList");
            IntoLine(gunner, burst.First(b => b.Active && b.direction.Y > 0.5f));
            Assert.True(Has(Hits(gunner, 10), 4));
            // Thrown again, it takes back every shot of the last burst.
            List<Bullet> shots = burst.ToList();
            grenade.Activate();
            Assert.Empty(burst);
            Assert.All(shots, b => Assert.False(b.Active));

            MiniSpider mini = Get<MiniSpider[]>(spider, "miniSpiders")[0];
            Skip(spider.Update, () => mini.active, 200);
            // Puts the players 200 left of the mini-spider, and the gunner back at floor height.
            MoveTo(level, mini.geom.position.X - 200);
            gunner.geom.position.Y = ground;
            // Up to 200 frames, until the mini-spider meets the gunner.
            Hits(gunner, 200, () => mini.geom.Rectangle.Intersects(gunner.geom.Rectangle));
            Assert.True(Has(Hits(gunner, 3), 0.5f));

            // It walks its four legs in turn: left to 16000, right to 17500, left to 15800, right.
            Geom body = Get<Geom>(spider, "miniSpiderSpawner");
            // The legs must come in this order, each counted from where the last stopped, up to
            // 3000 updates each; the last is done once past 16700.
            foreach (Func<bool> leg in new Func<bool>[] { () => body.position.X <= 16000, () => body.position.X >= 17500,
                                                          () => body.position.X <= 15800, () => body.position.X >= 16700 })
                Skip(spider.Update, leg, 3000);
        }

        [Fact]
        public void The_heads_ears_shoot_the_players_its_crusher_falls_on_one_in_smoke_and_its_eyes_send_gunners()
        {
            Level level = game.StartLevel(8, PlayerType.GUNNER, PlayerType.DEFENDER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            MoveTo(level, 17400);
            game.Frames(2);
            Vector2 stand = gunner.geom.position;
            Head head = Get<Head>(level, "head");
            Assert.True(head.active);
            EarShooter ear = Get<EarShooter>(head, "earRight");
            // Up to 200 frames, until the right ear has a shot in flight.
            game.Until(() => ear.weapon.activeBulletList.Any(b => b.Active), 200);
            IntoLine(gunner, ear.weapon.activeBulletList.First(b => b.Active));
            Assert.True(Has(Hits(gunner, 10), ear.weapon.bulletDamage));

            Crusher crusher = Get<Crusher>(head, "crusher");
            Geom block = Get<Geom>(crusher, "geom");
            // stepDown marks the crusher starting down; the gunner is then set under the block at
            // his own height.
            Skip(head.Update, () => Get<bool>(crusher, "stepDown"), 300);
            gunner.geom.position = new Vector2(block.position.X, stand.Y);
            // The eye's gunners may be at the player's heels meanwhile, 0.8 a frame.
            Assert.True(Has(Hits(gunner, 150, () => Get<bool>(crusher, "downTimerActive")), 2, 0.8f));
            // The smoke sits 50 right and 470 down from the block's position, within 10.
            Assert.Equal(block.position + new Vector2(50, 470), LastParticle(ParticleManager.Instance.crusherSmokeEmitter1), new Near(10));

            EnemyGunner2[] gunners = Get<EnemyGunner2[]>(Get<Eye>(head, "eyeLeft"), "gunners");
            // Up to 400 head updates, until one of the left eye's gunners comes out.
            Skip(head.Update, () => gunners.Any(g => g.active), 400);
            Assert.Contains(gunners, g => g.active && g.alive && g.geom.Active);
        }

        // 8. Objects

        [Fact]
        public void A_shot_barrel_blows_up_the_enemies_near_it_not_the_player_and_a_dropped_power_up_is_picked_up_and_wears_off()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            Weapon rifle = Get<Weapon>(gunner, "weapon");
            // Level 1 holds exactly one explosive; Single fails otherwise.
            Explosive barrel = Get<List<Explosive>>(level, "explosives").Single();
            MoveTo(level, barrel.geom.position.X - 150);
            // The near enemy stands one tile right of the barrel's column, the far one two tiles.
            EnemyRunner near = new EnemyRunner(level, (int)barrel.geom.position.X / 64 + 1, 17);
            EnemyGunner far = new EnemyGunner(level, (int)barrel.geom.position.X / 64 + 2, 17);
            level.CreateEnemy(near);
            level.CreateEnemy(far);
            game.Frames(2);
            near.Freeze();
            far.Freeze();
            // The top roll makes the near one's death drop a power-up.
            Set(near, "random", new Roll(true));
            // The second blast ends the far one; it drops nothing, so the near one's power-up is the only one.
            Set(far, "random", new Roll(false));
            float life = Get<float>(far, "life");
            float width = barrel.geom.width;

            game.Press(Buttons.X);
            game.Until(() => barrel.geom.width > width, 10);
            // The exploding barrel's geom grows to six times its width.
            Assert.Equal(6 * width, barrel.geom.width);
            // The blast doesn't collide with the Player category, which is why the gunner keeps
            // full life below.
            Assert.DoesNotContain((long)Category.Player, barrel.geom.CollidesWith);
            game.Until(() => !barrel.Active, 60);
            Assert.False(near.alive);
            Assert.True(far.alive);
            // The far one loses at least 10 and keeps at least 1.
            Assert.InRange(life - Get<float>(far, "life"), 10, life - 1);
            Assert.Equal(gunner.maxLife, gunner.life);

            // Reset puts the barrel back whole, at its own size, to blow up again when shot.
            barrel.Reset();
            game.Frames(1);
            Assert.Equal(width, barrel.geom.width);
            Assert.True(barrel.geom.Active);
            // Reset restores collision with players.
            Assert.Contains((long)Category.Player, barrel.geom.CollidesWith);
            game.Press(Buttons.X);
            game.Until(() => barrel.geom.width > width, 10);
            game.Until(() => !barrel.Active, 60);

            // The power-up the near one left falls to the ground; the gunner walks into it.
            int rate = rifle.rateOfFire;
            PowerUp drop = Get<PowerUp[]>(level, "powerUps").Single(p => p.active);
            Geom item = Get<Geom>(drop, "geom");
            // Left stick full right walks the gunner into the drop.
            VirtualGamePad.Pad(0).SetLeftStick(Vector2.UnitX);
            game.Until(() => Get<bool>(gunner, "powerUpActive"), 120);
            // The power-up cuts rateOfFire by 80: a rate of 200 becomes 120.
            Assert.Equal(rate - 80, rifle.rateOfFire);
            // Walks on until 80 past the item, then stops.
            game.Until(() => gunner.geom.position.X > item.position.X + 80, 60);
            VirtualGamePad.Pad(0).SetLeftStick(Vector2.Zero);
            Set(gunner, "powerUpTimer", 14900f);
            // Seven frames add about 117 ms, enough to take the timer from 14900 past its end.
            game.Frames(7);
            Assert.False(Get<bool>(gunner, "powerUpActive"));
            Assert.Equal(rate, rifle.rateOfFire);
        }

        [Fact]
        public void A_power_up_picked_up_again_only_restarts_its_time_and_one_left_lying_goes_after_15_s_or_when_shot()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            Weapon rifle = Get<Weapon>(gunner, "weapon");
            game.Frames(2);
            int rate = rifle.rateOfFire;
            gunner.ActivatePowerUp();
            Set(gunner, "powerUpTimer", 10000f);
            // Activating while active sets the timer back to 0 and does not cut the rate again:
            // still rate - 80, not rate - 160.
            gunner.ActivatePowerUp();
            Assert.Equal(0f, Get<float>(gunner, "powerUpTimer"));
            Assert.Equal(rate - 80, rifle.rateOfFire);
            gunner.DeactivatePowerUp();
            Assert.Equal(rate, rifle.rateOfFire);

            // Four lie at once at most; each goes after 15 s, or at once when a player shoots it.
            PowerUp[] powerUps = Get<PowerUp[]>(level, "powerUps");
            for (int i = 0; i < 5; i++)
                level.CreateNewPowerUp(gunner.geom.position + new Vector2(400 + 60 * i, -100));
            Assert.All(powerUps, p => Assert.True(p.active));
            // Slot 3 holds the fourth request, at 400 + 60 * 3 = 580.
            Assert.Equal(gunner.geom.position.X + 580, Get<Geom>(powerUps[3], "geom").position.X);
            // 10 ms short of 15 s; one frame of about 16.7 ms ends it.
            Set(powerUps[0], "activeTimer", 14990f);
            game.Frames(1);
            Assert.False(powerUps[0].active);
            Assert.True(powerUps[1].active);
            Geom item = Get<Geom>(powerUps[1], "geom");
            Bullet shot = new AssaultRifleBullet(Vector2.Zero, Vector2.Zero, 5, 8, 0, 1, 3000, 0);
            // A player rifle shot set 100 above the second power-up, heading straight down; its
            // own Update is called by hand each frame.
            shot.Reset(item.position - new Vector2(0, 100), Vector2.UnitY, 5, 8, 0, 1, 3000, 0);
            for (int i = 0; i < 20 && powerUps[1].active; i++)
            {
                shot.Update(frame);
                game.Frames(1);
            }
            Assert.False(powerUps[1].active);
            // The others still lie where they were.
            Assert.True(powerUps[2].active && powerUps[3].active);
        }

        [Fact]
        public void A_pic_falls_on_a_player_under_it_and_hurts_him()
        {
            Level level = game.StartLevel(5, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            Pic pic = Get<List<Pic>>(level, "pics")[0];
            float y = pic.geom.position.Y;
            // Puts the players under the pic.
            MoveTo(level, pic.geom.position.X);
            // Up to 60 frames, until the pic is 120 below the gunner.
            List<float> hits = Hits(gunner, 60, () => pic.geom.position.Y > gunner.geom.position.Y + 120);
            Assert.True(pic.geom.position.Y > y);
            // The falling pic takes 2 in a frame.
            Assert.True(Has(hits, 2));

            // Reset hangs it up again, to fall only when a player comes near.
            MoveTo(level, pic.geom.position.X + 1000);
            game.Frames(1);
            pic.Reset();
            game.Frames(10);
            // Ten frames after Reset it still hangs at its first height.
            Assert.Equal(y, pic.geom.position.Y);
        }

        [Fact]
        public void A_player_on_a_live_wire_loses_life_in_sparks()
        {
            Level level = game.StartLevel(8, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            // Centre of tile column 41, 41 * 64 + 32 = 2656, where level 8 has a live wire.
            MoveTo(level, 41 * 64 + 32);
            game.Frames(1);
            List<float> hits = Hits(gunner, 10);
            // Every one of the ten frames takes exactly 1, not a single hit.
            Assert.Equal(10, hits.Count);
            Assert.All(hits, h => Assert.Equal(1f, h));
            Assert.True(ParticleManager.Instance.sparkEmitter.IsStarted);
            Assert.Equal(gunner.geom.position, LastParticle(ParticleManager.Instance.sparkEmitter), new Near(5));

            // Column 45 has no wire, so no life is lost there.
            MoveTo(level, 45 * 64);
            game.Frames(1);
            hits = Hits(gunner, 5);
            Assert.Empty(hits);
        }

        // 11. Particles and sound

        [Fact]
        public void Hits_start_blood_and_sparks_where_the_shot_lands_and_sound_and_music_follow_the_Options_volumes()
        {
            // Saved and put back in finally, as GameInfo.Instance outlives this test.
            float sound = GameInfo.Instance.soundVolume, music = GameInfo.Instance.musicVolume;
            try
            {
                GameInfo.Instance.soundVolume = 0.7f;
                GameInfo.Instance.musicVolume = 0.3f;
                Level level = game.StartLevel(1, PlayerType.GUNNER);
                Player gunner = level.PlayerList[0];
                SoundEffectInstance track = Get<SoundEffectInstance>(SoundManagerInGame.Instance, "musicCurrentInstance");
                game.Frames(70);
                // After 70 frames the level's track is playing at the 0.3 music setting.
                Assert.Equal(SoundState.Playing, track.State);
                Assert.Equal(0.3f, track.Volume);

                EnemySniper sniper = new EnemySniper(level, 10, 17);
                level.CreateEnemy(sniper);
                sniper.Freeze();
                game.Press(Buttons.X);
                // Some playing or pooled sound must be at 0.21, the 0.3 music setting times the
                // 0.7 sound setting.
                Assert.Contains(Sounds(), s => Math.Abs(s.Volume - 0.3f * 0.7f) < 0.0001f);
                Bullet shot = Get<Weapon>(gunner, "weapon").activeBulletList.Last();
                game.Until(() => !shot.Active, 30);
                // The spark lands where the shot ended, within 5.
                Assert.Equal(shot.geom.position, LastParticle(ParticleManager.Instance.sparkEmitter), new Near(5));

                Bullet hit = new EnemyGunnerBullet(Vector2.Zero, Vector2.Zero, 5, 8, 0, 1, 3000, 0);
                // An enemy shot set 100 above the gunner, heading straight down, moved by hand for
                // up to 30 frames until it is spent.
                hit.Reset(gunner.geom.position + new Vector2(0, -100), Vector2.UnitY, 5, 8, 0, 1, 3000, 0);
                for (int i = 0; i < 30 && hit.Active; i++)
                {
                    hit.Update(frame);
                    game.Frames(1);
                }
                Assert.True(ParticleManager.Instance.bloodEmitter.IsStarted);
                // The blood lands where the enemy shot ended, within 5.
                Assert.Equal(hit.geom.position, LastParticle(ParticleManager.Instance.bloodEmitter), new Near(5));
            }
            finally
            {
                GameInfo.Instance.soundVolume = sound;
                GameInfo.Instance.musicVolume = music;
            }
        }

        [Fact]
        public void Music_rises_to_a_full_setting_without_passing_it_and_a_boss_track_takes_over_while_the_old_one_fades_out()
        {
            float sound = GameInfo.Instance.soundVolume, music = GameInfo.Instance.musicVolume;
            try
            {
                GameInfo.Instance.musicVolume = 1;
                GameInfo.Instance.soundVolume = 0.6f;
                Level level = game.StartLevel(2, PlayerType.GUNNER);
                SoundManagerInGame sounds = SoundManagerInGame.Instance;
                SoundEffectInstance track = Get<SoundEffectInstance>(sounds, "musicCurrentInstance");
                // 250 sound updates alone take the track to exactly 1 and no further.
                for (int i = 0; i < 250; i++)
                    sounds.Update();
                Assert.Equal(1f, track.Volume);

                // The monkey's boss track, as when it wakes; its steps follow the sound setting.
                EnemyMonkey monkey = Get<EnemyMonkey>(level, "monkey");
                // Puts a new instance in musicCurrentInstance, so the old track stays reachable
                // only through track.
                monkey.ActivateBoss();
                SoundEffectInstance boss = Get<SoundEffectInstance>(sounds, "musicCurrentInstance");
                Assert.NotSame(track, boss);
                sounds.Update();
                // One update moves each by 0.005: the boss track up from 0, the old track down
                // from 1.
                Assert.Equal(0.005f, boss.Volume, 4);
                Assert.Equal(0.995f, track.Volume, 4);
                // From 0.995 the old track needs 199 more steps of 0.005 to reach 0, within the
                // 200 allowed.
                for (int i = 0; i < 200 && track.State == SoundState.Playing; i++)
                    sounds.Update();
                Assert.Equal(SoundState.Stopped, track.State);
                Assert.Equal(0f, track.Volume);
                Assert.InRange(boss.Volume, 0.9f, 0.92f);
                // The monkey's walk sound is 0.5 times the 0.6 sound setting, 0.3.
                Assert.Equal(0.5f * 0.6f, Get<SoundEffectInstance>(monkey, "walkSoundInstance").Volume, 4);
            }
            finally
            {
                GameInfo.Instance.soundVolume = sound;
                GameInfo.Instance.musicVolume = music;
            }
        }
    }
}
