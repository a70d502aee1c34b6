/*
 * Plays level 1 through the shared GameFixture with virtual pads, checking movement, the camera,
 * each class's weapon and special, upgrades bought on the level-up screen, death and revival,
 * level failure and the HUD's drawn bars. Input goes through VirtualGamePad, where Pad(0) is
 * player one; Hold, game.Press and the stick setters change what the game reads on the following
 * frames. Helpers fire enemy bullets by hand, put still enemy boxes in the line of fire, restart
 * level 1 while GameInfo keeps each player's upgrade values, and read single pixels from the back
 * buffer. Tests read and set inner fields by name through Get and shorten timers such as
 * reloadDelay or duration to keep waits short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MenuGameState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// The four classes, their upgrades, life and death and the HUD, played in level 1 on the
    /// stand-in pads as GameplayScreen runs them.
    /// </summary>
    [Collection("Game")]
    public class PlayingTests
    {
        readonly GameFixture game;
        /// <summary>
        /// About 16.7 ms, one frame at 60 frames a second, used when EnemyShot steps its bullet.
        /// </summary>
        static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(1000 / 60.0));

        public PlayingTests(GameFixture game)
        {
            this.game = game;
        }

        static VirtualGamePad Pad(int index)
        {
            return VirtualGamePad.Pad(index);
        }

        static T Get<T>(object owner, string field)
        {
            return GameFixture.Get<T>(owner, field);
        }

        /// <summary>
        /// Holds the buttons down for the given number of frames, then lets them go for one.
        /// </summary>
        void Hold(Buttons buttons, int frames, int pad = 0)
        {
            // The release and one extra frame let the game see the button go up, so a following
            // press counts as a new one.
            Pad(pad).Press(buttons);
            game.Frames(frames);
            Pad(pad).Release(buttons);
            game.Frames(1);
        }

        /// <summary>
        /// Sends an enemy bullet of the given damage from a point along a direction.
        /// </summary>
        void EnemyShot(float damage, Vector2 from, Vector2 direction)
        {
            // The damage is given both to the constructor and to Reset, which then sets the start
            // point and direction. Up to 60 frames run, ending early once a hit makes the bullet
            // inactive.
            Bullet bullet = new EnemyGunnerBullet(Vector2.Zero, Vector2.Zero, damage, 8, 0, 1, 3000, 0);
            bullet.Reset(from, direction, damage, 8, 0, 1, 3000, 0);
            for (int i = 0; i < 60 && bullet.Active; i++)
            {
                bullet.Update(frame);
                game.Frames(1);
            }
        }

        /// <summary>
        /// A still box that player bullets hit as they hit an enemy.
        /// </summary>
        static Geom Target(Vector2 position)
        {
            // A 120 by 200 box on team 2 in the Enemy category, centred on position. Update builds
            // its rectangle at once, so a shot can hit it on the next frame. It has no
            // CollidesWith entries of its own.
            Geom target = new Geom();
            target.position = position;
            target.width = 120;
            target.height = 200;
            target.team = 2;
            target.collisionCategory = Category.Enemy;
            target.Update();
            return target;
        }

        /// <summary>
        /// Starts level 1 as Start on the level-up screen starts the next level, keeping each
        /// player's upgrades (only level 1 has a map on this branch).
        /// </summary>
        Level Replay(params PlayerType[] types)
        {
            // Slots past the number of players stay null in playing and keep the default type in
            // all. GameInfo.level is set back to 1 before the new GameplayScreen is shown, and
            // game.Level is then the level that screen built.
            PlayerIndex?[] playing = new PlayerIndex?[4];
            PlayerType[] all = new PlayerType[4];
            for (int i = 0; i < types.Length; i++)
            {
                playing[i] = (PlayerIndex)i;
                all[i] = types[i];
            }
            GameInfo.Instance.level = 1;
            game.Show(PlayerIndex.One, new GameplayScreen(types.Length, playing, PlayerIndex.One, all, 1));
            return game.Level;
        }

        Color Pixel(int x, int y)
        {
            // The array fits a 1280 by 720 back buffer and is read whole on each call. Pixels are
            // stored row by row, so (x, y) sits at y * 1280 + x.
            Color[] screen = new Color[1280 * 720];
            game.Game.GraphicsDevice.GetBackBufferData(screen);
            return screen[y * 1280 + x];
        }

        // 1. Moving

        [Fact]
        public void A_player_walks_jumps_lands_crouches_aims_with_the_left_stick_and_the_camera_follows()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            Weapon rifle = Get<Weapon>(gunner, "weapon");
            game.Frames(2);
            Vector2 start = gunner.geom.position;
            Assert.True(gunner.IsOnGround);

            // Forty frames of full right stick should carry the gunner 140 to 180 pixels, about 4
            // a frame; the ground is level, so Y does not change.
            Pad(0).SetLeftStick(Vector2.UnitX);
            game.Frames(40);
            Pad(0).SetLeftStick(Vector2.Zero);
            game.Frames(2);
            Assert.InRange(gunner.geom.position.X - start.X, 140, 180);
            Assert.Equal(start.Y, gunner.geom.position.Y);

            // With A held for 20 frames, jump is set and the gunner is 100 to 130 pixels above its
            // start. After release it must land back on the same ground line within 60 frames.
            Pad(0).Press(Buttons.A);
            game.Frames(20);
            Assert.True(gunner.jump && !gunner.IsOnGround);
            Assert.InRange(start.Y - gunner.geom.position.Y, 100, 130);
            Pad(0).Release(Buttons.A);
            game.Until(() => gunner.IsOnGround, 60);
            Assert.Equal(start.Y, gunner.geom.position.Y);
            Assert.False(gunner.jump);

            // Down crouches into a body a third as tall; up aims the rifle straight up.
            Pad(0).SetLeftStick(-Vector2.UnitY);
            game.Frames(2);
            Assert.Equal(21, gunner.geom.Rectangle.Height);
            // Stick up plus one shot: the body is back to its full 63 pixels, and the bullet
            // points up, with Y below -0.9 because screen Y grows downward.
            Pad(0).SetLeftStick(Vector2.UnitY);
            Hold(Buttons.X, 1);
            Assert.Equal(63, gunner.geom.Rectangle.Height);
            Assert.True(rifle.activeBulletList.Last().direction.Y < -0.9f);
            Pad(0).SetLeftStick(Vector2.Zero);

            // Past the camera's starting point, the camera eases towards the player.
            gunner.geom.position.X = 1800;
            game.Frames(30);
            // After 30 frames the camera has moved into 1700..1800 and need not have reached the
            // player.
            Assert.InRange(Camera.Instance.Position.X, 1700, 1800);
        }

        [Fact]
        public void A_platform_lets_a_jump_through_from_below_holds_the_player_up_and_is_walked_off_into_a_fall()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            game.Frames(2);
            // ground is the standing player's bottom edge, and x is the tile column under its
            // centre, tiles being 64 pixels wide.
            int ground = gunner.BoundingRectangle.Bottom;
            int x = gunner.BoundingRectangle.Center.X / 64;
            // Three platform tiles in row 16, the column under the player and one on each side.
            // The bottom must be unchanged two frames later, so placing them does not move the
            // player.
            for (int i = x - 1; i <= x + 1; i++)
                level.tiles[i, 16] = new Tile(null, TileCollision.Platform);
            game.Frames(2);
            Assert.Equal(ground, gunner.BoundingRectangle.Bottom);

            // A 25-frame jump rises through the platform from below and lands on its top, 16 * 48
            // = 768, where the player still stands 10 frames later.
            Hold(Buttons.A, 25);
            game.Until(() => gunner.IsOnGround, 60);
            Assert.Equal(16 * 48, gunner.BoundingRectangle.Bottom);
            game.Frames(10);
            Assert.Equal(16 * 48, gunner.BoundingRectangle.Bottom);

            // Walking right leaves the three tiles. The player then falls rather than jumps, and
            // lands back on the original ground.
            Pad(0).SetLeftStick(Vector2.UnitX);
            game.Until(() => gunner.isFalling, 60);
            Pad(0).SetLeftStick(Vector2.Zero);
            Assert.False(gunner.jump);
            game.Until(() => gunner.IsOnGround, 60);
            Assert.False(gunner.isFalling);
            Assert.Equal(ground, gunner.BoundingRectangle.Bottom);
        }

        [Fact]
        public void The_camera_follows_only_the_living_players_and_holds_them_inside_its_view()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.MEDIC);
            Player gunner = level.PlayerList[0];
            Player medic = level.PlayerList[1];
            game.Frames(2);
            // Before anyone moves, the camera sits at x 1200.
            Assert.Equal(1200, Camera.Instance.Position.X);

            // Players at 1700 and 1900 average 1800, and after 60 frames the camera is within 5
            // pixels of that.
            gunner.geom.position.X = 1700;
            medic.geom.position.X = 1900;
            game.Frames(60);
            Assert.InRange(Camera.Instance.Position.X, 1795, 1800);

            // A shake with no end (the tank's) still rebuilds the view around the camera.
            Camera.Instance.ActivateShake(3);
            game.Frames(1);
            Assert.Equal(Camera.Instance.CreateTransfoMatrix(), Camera.Instance.TransfoMatrix);
            Camera.Instance.DeactivateShake();

            // With the medic dead, only the gunner at 1700 counts, and the camera settles within 5
            // pixels of it.
            medic.Kill();
            game.Frames(60);
            Assert.InRange(Camera.Instance.Position.X, 1700, 1705);

            // Put far ahead, the gunner is held 900 pixels right of the camera's position after
            // one frame.
            gunner.geom.position.X = 5000;
            game.Frames(1);
            Assert.Equal(Camera.Instance.Position.X + 900, gunner.geom.position.X);
        }

        // 2. Gunner

        [Fact]
        public void The_gunner_fires_hits_and_reloads_and_throws_a_grenade_that_bursts_and_reloads()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            Weapon rifle = Get<Weapon>(gunner, "weapon");
            Grenade grenade = Assert.IsType<Grenade>(gunner.special);
            game.Frames(2);
            // The runner is made at tile (9, 17) and then moved 250 pixels ahead of the gunner,
            // level with it.
            EnemyRunner runner = new EnemyRunner(level, 9, 17);
            level.CreateEnemy(runner);
            runner.geom.position = gunner.geom.position + new Vector2(250, 0);
            float life = Get<float>(runner, "life");

            // Holding X for 20 frames plus the release frame, about 350 ms, is expected to fire 2
            // or 3 shots.
            Hold(Buttons.X, 20);
            int fired = rifle.nbOfAmmoFired;
            Assert.InRange(fired, 2, 3);
            // Fifteen frames let every shot cover the 250 pixels, and each must take bulletDamage
            // from the runner and score 33 points.
            game.Frames(15);
            Assert.Equal(life - fired * rifle.bulletDamage, Get<float>(runner, "life"), 3);
            Assert.Equal(33 * fired, GameInfo.Instance.playerInfo[0].points);

            game.Press(Buttons.Y);
            // During the reload, holding X does not change the count; the reload ends within 80
            // frames and resets it to 0.
            Assert.True(rifle.isReloading);
            Hold(Buttons.X, 10);
            Assert.Equal(fired, rifle.nbOfAmmoFired);
            game.Until(() => !rifle.isReloading, 80);
            Assert.Equal(0, rifle.nbOfAmmoFired);

            // Thrown up and ahead along the right stick, it bursts in the air into its ring of
            // bullets; then the special reloads (its delay is cut short here).
            Geom blast = Get<Geom>(grenade, "geom");
            float size = blast.width;
            // Right stick up and to the right aims the throw. It is let go right after B, so only
            // the throw uses it.
            Pad(0).SetRightStick(new Vector2(0.7f, 0.7f));
            game.Press(Buttons.B);
            Pad(0).SetRightStick(Vector2.Zero);
            Assert.True(grenade.Active);
            Assert.False(GameInfo.Instance.playerInfo[0].specialReady);
            game.Until(() => !grenade.Active, 120);
            // Cutting reloadDelay to 100 ms after the throw lets specialReady come back within a
            // few frames.
            grenade.reloadDelay = 100;
            List<Bullet> ring = Get<List<Bullet>>(grenade, "activeBulletList");
            Assert.Equal(18, ring.Count(b => b.Active));
            // The burst point must be more than 100 pixels above the gunner, so the throw went
            // upward.
            Assert.True(Get<Vector2>(grenade, "position").Y < gunner.geom.position.Y - 100);

            // B while the grenade is reloading throws nothing.
            game.Press(Buttons.B);
            Assert.False(grenade.Active);
            game.Until(() => GameInfo.Instance.playerInfo[0].specialReady, 10);
            // Its blast is over in half a second. Thrown again, it takes back every bullet of the
            // last ring; set off early with B, its blast is again 6 times its size.
            game.Until(() => !blast.Active, 30);
            Assert.Equal(size, blast.width, 3);
            // A copy of the ring is kept, because the next throw empties the list itself.
            List<Bullet> last = ring.ToList();
            Assert.True(last.Count > 1);
            game.Press(Buttons.B);
            Assert.True(grenade.Active);
            Assert.Empty(ring);
            Assert.All(last, b => Assert.False(b.Active));
            game.Press(Buttons.B);
            Assert.False(grenade.Active);
            // Twenty-five frames after the early burst the blast is active at six times its
            // resting width. It is back to size within 10 more frames.
            game.Frames(25);
            Assert.True(blast.Active);
            Assert.Equal(6 * size, blast.width, 3);
            game.Until(() => !blast.Active, 10);
            Assert.Equal(size, blast.width, 3);
        }

        // 3. Defender

        [Fact]
        public void The_defender_fires_a_spread_reloads_and_its_shield_lasts_its_time()
        {
            Level level = game.StartLevel(1, PlayerType.DEFENDER);
            Player defender = level.PlayerList[0];
            Weapon shotgun = Get<Weapon>(defender, "weapon");
            Shield shield = Assert.IsType<Shield>(defender.special);
            game.Frames(2);

            game.Press(Buttons.X);
            // One press fires six pellets in six different directions, each within about 45
            // degrees of straight right (X above 0.7, and cos 45 degrees is about 0.707), and uses
            // one round.
            Assert.Equal(6, shotgun.activeBulletList.Count);
            Assert.Equal(6, shotgun.activeBulletList.Select(b => b.direction).Distinct().Count());
            Assert.All(shotgun.activeBulletList, b => Assert.True(b.direction.X > 0.7f));
            Assert.Equal(1, shotgun.nbOfAmmoFired);

            game.Press(Buttons.Y);
            Assert.True(shotgun.isReloading);
            // A 2000 ms reload is 120 frames, inside the 125 allowed.
            game.Until(() => !shotgun.isReloading, 125);
            Assert.Equal(0, shotgun.nbOfAmmoFired);

            // Past its time (cut short here) the shield is gone and an enemy bullet gets through.
            shield.duration = 500;
            game.Press(Buttons.B);
            Assert.True(shield.Active);
            // A 500 ms shield lasts about 30 frames, inside the 40 allowed, and the 5-damage shot
            // from the right then lands in full.
            game.Until(() => !shield.Active, 40);
            float life = defender.life;
            EnemyShot(5, defender.geom.position + new Vector2(300, 0), -Vector2.UnitX);
            Assert.Equal(life - 5, defender.life);
        }

        // 4. Medic

        [Fact]
        public void The_medic_fires_reloads_and_heals_the_player_its_healing_gun_hits_up_to_full_life()
        {
            Level level = game.StartLevel(1, PlayerType.MEDIC, PlayerType.GUNNER);
            Player medic = level.PlayerList[0];
            Player gunner = level.PlayerList[1];
            Weapon submachineGun = Get<Weapon>(medic, "weapon");
            game.Frames(2);

            // Ten held frames plus the release fire two rounds, both still in flight.
            Hold(Buttons.X, 10);
            Assert.Equal(2, submachineGun.nbOfAmmoFired);
            Assert.Equal(2, submachineGun.activeBulletList.Count);
            game.Press(Buttons.Y);
            Assert.True(submachineGun.isReloading);
            // A 1400 ms reload is 84 frames, inside the 90 allowed.
            game.Until(() => !submachineGun.isReloading, 90);
            Assert.Equal(0, submachineGun.nbOfAmmoFired);

            // B takes the healing gun: a shot heals 3 a player in the game, never past maxLife.
            gunner.geom.position.X = medic.geom.position.X + 120;
            gunner.life = 100;
            game.Press(Buttons.B);
            Pad(0).SetRightStick(Vector2.UnitX);
            Hold(Buttons.X, 1);
            game.Frames(10);
            Assert.Equal(106, gunner.life);
            // Starting 2 below maxLife, the next shot must stop at maxLife, and the medic itself
            // stays at 120.
            gunner.life = gunner.maxLife - 2;
            Hold(Buttons.X, 1);
            game.Frames(10);
            Pad(0).SetRightStick(Vector2.Zero);
            Assert.Equal(gunner.maxLife, gunner.life);
            Assert.Equal(120, medic.life);
        }

        [Fact]
        public void The_healing_gun_shoots_only_while_the_medics_meter_holds_3000_and_the_meter_refills()
        {
            Level level = game.StartLevel(1, PlayerType.MEDIC);
            Player medic = level.PlayerList[0];
            // The meter is player one's Special from GameInfo, the one the B press activates.
            Special meter = GameInfo.Instance.playerInfo[0].special;
            Weapon healingGun = Get<Weapon>(medic, "healingGun");
            game.Frames(2);
            game.Press(Buttons.B);
            Assert.True(meter.Active);

            // The timer starts at 5000. After 50 held frames only one healing shot has gone, the
            // timer sits between 2800 and 3000, and reloadPercent is near 0.045.
            meter.timer = 5000;
            Pad(0).SetRightStick(Vector2.UnitX);
            Hold(Buttons.X, 50);
            Assert.Single(healingGun.activeBulletList);
            Assert.InRange(meter.timer, 2800, 3000);
            Assert.InRange(meter.reloadPercent, 0.04f, 0.05f);
            // Thirty more held frames give a second shot.
            Hold(Buttons.X, 30);
            Assert.Equal(2, healingGun.activeBulletList.Count);

            // B again takes back the submachine gun and ends the special.
            Pad(0).SetRightStick(Vector2.Zero);
            game.Press(Buttons.B);
            Assert.False(meter.Active);
            // With the special off, X fires the submachine gun again, and its list holds just this
            // one bullet.
            Hold(Buttons.X, 1);
            Assert.Single(Get<Weapon>(medic, "weapon").activeBulletList);
        }

        // 5. Sniper

        [Fact]
        public void The_sniper_fires_once_a_press_reloads_and_its_laser_aims_shoots_harder_and_ends()
        {
            Level level = game.StartLevel(1, PlayerType.SNIPER);
            Player sniper = level.PlayerList[0];
            Weapon rifle = Get<Weapon>(sniper, "weapon");
            LaserSight laser = Assert.IsType<LaserSight>(sniper.special);
            game.Frames(2);
            // A still target 400 pixels ahead, so that each shot scores.
            Geom target = Target(sniper.geom.position + new Vector2(400, 0));

            // Holding X for 40 frames fires only one round, worth 53 points on the target.
            Hold(Buttons.X, 40);
            Assert.Equal(1, rifle.nbOfAmmoFired);
            Assert.Equal(53, GameInfo.Instance.playerInfo[0].points);
            game.Press(Buttons.Y);
            Assert.True(rifle.isReloading);
            // A 2500 ms reload is about 150 frames, inside the 160 allowed.
            game.Until(() => !rifle.isReloading, 160);
            Assert.Equal(0, rifle.nbOfAmmoFired);

            // The laser points along the right stick; its shot scores 101 and starts a reload.
            laser.duration = 1000;
            Pad(0).SetRightStick(new Vector2(0.6f, 0.8f));
            game.Press(Buttons.B);
            Assert.True(laser.Active);
            Vector2 aim = GamePad.GetState(PlayerIndex.One).ThumbSticks.Right;
            Assert.Equal(-Math.Atan2(aim.Y, aim.X), laser.angle, 3);
            Pad(0).SetRightStick(Vector2.Zero);
            game.Press(Buttons.X);
            game.Frames(5);
            Assert.Equal(53 + 101, GameInfo.Instance.playerInfo[0].points);
            Assert.True(rifle.isReloading);
            // A 1000 ms laser time is 60 frames.
            game.Until(() => !laser.Active, 60);

            // Once the laser is off, a shot is a plain one again.
            game.Until(() => !rifle.isReloading, 160);
            game.Press(Buttons.X);
            game.Frames(5);
            Assert.Equal(53 + 101 + 53, GameInfo.Instance.playerInfo[0].points);
        }

        [Fact]
        public void Every_weapon_reloads_by_itself_when_its_magazine_is_spent_for_its_own_reload_time()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.DEFENDER, PlayerType.MEDIC, PlayerType.SNIPER);
            Weapon[] weapons = level.PlayerList.Select(p => Get<Weapon>(p, "weapon")).ToArray();
            game.Frames(2);
            // Each magazine is left one round short of empty, so a single press on every pad
            // spends it and starts the automatic reload.
            foreach (Weapon weapon in weapons)
                weapon.nbOfAmmoFired = Get<int>(weapon, "nbOfAmmo") - 1;
            for (int i = 0; i < 4; i++)
                Pad(i).Press(Buttons.X);
            game.Frames(1);
            for (int i = 0; i < 4; i++)
                Pad(i).Release(Buttons.X);
            Assert.All(weapons, w => Assert.True(w.isReloading));

            // 1300, 2000, 1400 and 2500 ms.
            int[] frames = new int[4];
            // frames[i] keeps the first frame on which weapon i has stopped reloading. At about
            // 16.7 ms a frame, 1300 ms is 78 frames.
            for (int f = 1; f <= 160; f++)
            {
                game.Frames(1);
                for (int i = 0; i < 4; i++)
                    if (frames[i] == 0 && !weapons[i].isReloading)
                        frames[i] = f;
            }
            Assert.Equal(new[] { 78, 120, 84, 149 }, frames);
            Assert.All(weapons, w => Assert.Equal(0, w.nbOfAmmoFired));
        }

        // 6. Upgrades

        [Fact]
        public void Points_spent_on_the_level_up_screen_raise_the_gunners_fire_special_and_life()
        {
            game.StartLevel(1, PlayerType.GUNNER);
            PlayerIndex?[] playing = { PlayerIndex.One, null, null, null };
            PlayerType[] types = { PlayerType.GUNNER, PlayerType.GUNNER, PlayerType.GUNNER, PlayerType.GUNNER };
            // Player one gets five points to spend, and the other slots are null.
            game.Show(PlayerIndex.One, new LevelUpScreen(1, playing, PlayerIndex.One, types, 5));
            // Right twice buys fire power 2, down and right buys special 1, and down with three
            // rights buys life 2. By then all 5 points are spent, so the last right changes
            // nothing.
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadRight);
            PlayerInfo info = GameInfo.Instance.playerInfo[0];
            Assert.Equal((2, 1, 2, 0), (info.firePower, info.specialPower, info.lifePower, info.pointsLeft));
            // A confirms, and Replay starts level 1 again so that a fresh gunner is built with the
            // new values.
            game.Press(Buttons.A);

            Player gunner = Replay(PlayerType.GUNNER).PlayerList[0];
            Weapon rifle = Get<Weapon>(gunner, "weapon");
            // Read off the expected values: 8 life for each life point (136 in all), a rate of
            // fire 1 lower and damage 0.2 higher for each fire point, speed up by a sixth for each
            // fire point, and 700 ms off the special's reload for each special point.
            Assert.Equal(120 + 2 * 8, gunner.maxLife);
            Assert.Equal(gunner.maxLife, gunner.life);
            Assert.Equal(150 - 2, rifle.rateOfFire);
            Assert.Equal(4.5f + 0.4f, rifle.bulletDamage, 4);
            Assert.Equal(18 + 2 / 6f, rifle.bulletSpeed, 4);
            Assert.Equal(35000 - 700, gunner.special.reloadDelay);
        }

        [Fact]
        public void Each_class_draws_its_shots_and_special_from_its_own_upgrades()
        {
            game.StartLevel(1, PlayerType.GUNNER);
            int[,] powers = { { 10, 5 }, { 16, 4 }, { 3, 2 }, { 10, 10 } };
            // The values go into all four GameInfo slots before Replay, so each player's class
            // picks up its own row.
            for (int i = 0; i < 4; i++)
            {
                GameInfo.Instance.playerInfo[i].firePower = powers[i, 0];
                GameInfo.Instance.playerInfo[i].specialPower = powers[i, 1];
            }
            Level level = Replay(PlayerType.GUNNER, PlayerType.DEFENDER, PlayerType.MEDIC, PlayerType.SNIPER);
            Player[] players = level.PlayerList;
            game.Frames(2);

            // Gunner: a grenade set off early bursts into 18 + 5/4 bullets, 1 stronger than the rifle's.
            Grenade grenade = (Grenade)players[0].special;
            // Two B presses throw the grenade and set it off at once.
            game.Press(Buttons.B);
            game.Press(Buttons.B);
            List<Bullet> ring = Get<List<Bullet>>(grenade, "activeBulletList");
            Assert.Equal(19, ring.Count);
            Assert.All(ring, b => Assert.Equal(4.5f + 2 + 1, b.damage, 4));
            Assert.Equal(35000 - 5 * 700, grenade.reloadDelay);

            // Defender: 6 + 16/8 pellets of 2 + 0.8; the shield's reload and time.
            game.Press(Buttons.X, 1);
            Weapon shotgun = Get<Weapon>(players[1], "weapon");
            Assert.Equal(8, shotgun.activeBulletList.Count);
            Assert.All(shotgun.activeBulletList, b => Assert.Equal(2.8f, b.damage, 4));
            Assert.Equal((45000 - 4 * 700, 8000 + 4 * 250), (players[1].special.reloadDelay, players[1].special.duration));

            // Medic: the submachine gun's rate and damage, the meter, and a heal of (3 + 2/4) a player.
            Weapon submachineGun = Get<Weapon>(players[2], "weapon");
            // The damage is rounded to four places before the tuple compare, because a float sum
            // may not land exactly on 2.7.
            Assert.Equal((94, 2.7f), (submachineGun.rateOfFire, (float)Math.Round(submachineGun.bulletDamage, 4)));
            Assert.Equal(70000 - 2000, players[2].special.reloadDelay);
            Assert.Equal((3 + 0.5f) * 4, Get<Weapon>(players[2], "healingGun").bulletDamage);

            // Sniper: damage 20 + 10 and a reload of 2500 - 400; the laser's reload, time and damage.
            Weapon sniperRifle = Get<Weapon>(players[3], "weapon");
            Assert.Equal((30f, 2100f), (sniperRifle.bulletDamage, Get<float>(sniperRifle, "reloadTime")));
            LaserSight laser = (LaserSight)players[3].special;
            Assert.Equal((33000f, 8500f, 60f), (laser.reloadDelay, laser.duration, laser.damage));
        }

        // 9. Life and death

        [Fact]
        public void A_hit_player_flashes_dies_at_no_life_and_comes_back_at_the_next_flag_reached()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.MEDIC);
            Player gunner = level.PlayerList[0];
            Player medic = level.PlayerList[1];
            game.Frames(2);
            // The medic's points are set to 500 so the death can be seen resetting them to 0.
            GameInfo.Instance.playerInfo[1].points = 500;

            // A 30-damage shot from above takes the medic from 120 to 90 and turns it red; it is
            // white again after 5 frames.
            EnemyShot(30, medic.geom.position + new Vector2(0, -150), Vector2.UnitY);
            Assert.Equal(90, medic.life);
            Assert.Equal(Color.Red, Get<Color>(medic, "color"));
            game.Frames(5);
            Assert.Equal(Color.White, Get<Color>(medic, "color"));

            // A 90-damage shot takes the last 90, and one more frame lets the death register.
            EnemyShot(90, medic.geom.position + new Vector2(0, -150), Vector2.UnitY);
            game.Frames(1);
            Assert.False(medic.IsAlive);
            Assert.False(medic.geom.Active);
            Assert.Equal(0, GameInfo.Instance.playerInfo[1].points);

            // The gunner reaches the first flag (tile 40): the medic comes back there at full life.
            Camera.Instance.Position = new Vector2(2400, 600);
            gunner.geom.position.X = 2450;
            gunner.life = 50;
            Pad(0).SetLeftStick(Vector2.UnitX);
            game.Until(() => medic.IsAlive, 60);
            Pad(0).SetLeftStick(Vector2.Zero);
            // The revived medic appears within 20 pixels of the gunner.
            Assert.InRange(medic.geom.position.X - gunner.geom.position.X, -20, 20);
            Assert.Equal((120f, 120f), (medic.life, gunner.life));
            Assert.True(medic.geom.Active);
            Assert.True(Get<bool>(Get<List<Flag>>(level, "flag")[0], "active"));
        }

        [Fact]
        public void The_level_fails_only_when_every_player_is_dead_and_then_starts_again_with_the_points_it_began_with()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.MEDIC);
            GameplayScreen screen = GameInfo.Instance.gamePlayScreen;
            game.Frames(2);

            // One dead player out of two does not fail the level.
            level.PlayerList[0].life = 0;
            game.Frames(2);
            Assert.False(level.PlayerList[0].IsAlive);
            Assert.False(level.failed);

            // Life below zero also counts as dead, and with both players dead the level fails.
            level.PlayerList[1].life = -3;
            game.Frames(2);
            Assert.True(level.failed);
            // Points changed after the failure must not carry over: the new level starts with the
            // 0 that the old one began with.
            GameInfo.Instance.playerInfo[0].points = 700;
            // For 200 frames the same gameplay screen remains, and within 400 more a new
            // GameplayScreen replaces it on top.
            game.Frames(200);
            Assert.Same(screen, GameInfo.Instance.gamePlayScreen);
            game.Until(() => GameInfo.Instance.gamePlayScreen != screen && game.Top is GameplayScreen, 400);
            Assert.False(game.Level.failed);
            Assert.True(game.Level.PlayerList[0].IsAlive && game.Level.PlayerList[1].IsAlive);
            Assert.Equal(0, GameInfo.Instance.playerInfo[0].points);
        }

        // 10. HUD

        [Fact]
        public void The_HUD_draws_each_players_life_and_special_bars_and_points_as_they_change()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.DEFENDER);
            Player gunner = level.PlayerList[0];
            // As a new game from the main menu leaves it.
            GameInfo.Instance.playerInfo[0].specialReady = true;
            // A hundred frames let the bars settle before the back buffer is read.
            game.Frames(100);
            // Player one's bars run from x 135 to 295, life at y 75 and special at y 100;
            // player two's are 300 pixels further right.
            Assert.Equal(new Color(240, 240, 240), Pixel(285, 75));
            Assert.Equal(new Color(240, 240, 0), Pixel(285, 100));

            // A 60-damage shot leaves the gunner at 60 of 120, and B spends the special. One shot
            // on a target 300 pixels ahead scores 33, and the target is switched off afterwards.
            EnemyShot(60, gunner.geom.position + new Vector2(0, -150), Vector2.UnitY);
            game.Press(Buttons.B);
            Geom target = Target(gunner.geom.position + new Vector2(300, 0));
            Hold(Buttons.X, 1);
            game.Frames(15);
            target.Active = false;
            Assert.Equal((60, 120f, 33), (GameInfo.Instance.playerInfo[0].life, GameInfo.Instance.playerInfo[0].maxLife, GameInfo.Instance.playerInfo[0].points));
            // Half life fills the 160-pixel bar to 135 + 80 = 215, so x 205 is lit (240) and x 225
            // is dim (120). The spent special leaves x 145 dim, and player two's full life bar is
            // lit at 585, 300 pixels right of 285.
            Assert.Equal(new Color(240, 240, 240), Pixel(205, 75));
            Assert.Equal(new Color(120, 120, 120), Pixel(225, 75));
            Assert.Equal(new Color(120, 120, 120), Pixel(145, 100));
            Assert.Equal(new Color(240, 240, 240), Pixel(585, 75));
        }
    }
}
