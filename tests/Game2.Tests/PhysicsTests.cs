/*
 * Checks collision between geoms held by the PhysicManager singleton (overlap with matching
 * categories, the team rule, removal and re-adding, scaling), and in a second class fires the
 * game's own bullets at real objects in a running level to see that their categories line up. The
 * physics tests build 40 by 40 boxes with Box and advance with Step, which runs UpdateCollision
 * and then UpdatePhysics on a fixed 16 ms GameTime. A geom is in the manager's list as soon as it
 * is constructed, so the constructor unloads and re-initializes the manager; xUnit makes a new
 * instance for each test, so each test starts from an emptied list.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace Game2.Tests
{
    /// <summary>
    /// Geoms tested pair by pair through PhysicManager, in the order GameplayScreen drives it.
    /// </summary>
    [Collection("Game")]
    public class PhysicsTests
    {
        /// <summary>
        /// A 16 ms elapsed time, close to one frame at 60 frames a second, used by every Step.
        /// </summary>
        static readonly GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(16));

        public PhysicsTests()
        {
            PhysicManager.Instance.Unload();
            PhysicManager.Instance.Initialize();
        }

        /// <summary>
        /// The box is centred on (x, y): the checks below find its left edge at x minus 20.
        /// collidesWith lists the categories it reacts to, while team is compared on its own.
        /// </summary>
        static Geom Box(float x, float y, int team, long category, params long[] collidesWith)
        {
            Geom geom = new Geom();
            geom.position = new Vector2(x, y);
            geom.width = 40;
            geom.height = 40;
            geom.team = team;
            geom.collisionCategory = category;
            geom.CollidesWith.AddRange(collidesWith);
            return geom;
        }

        static void Step()
        {
            PhysicManager.Instance.UpdateCollision(frame);
            PhysicManager.Instance.UpdatePhysics(frame);
        }

        [Fact]
        public void Overlapping_geoms_whose_categories_match_collide_until_they_part()
        {
            // The boxes span -20..20 and 10..50, overlapping by 10 pixels. Only the enemy lists
            // PlayerBullet, yet both handlers must fire, each getting the other geom as its second
            // argument.
            Geom bullet = Box(0, 0, 0, Category.PlayerBullet);
            Geom enemy = Box(30, 0, 2, Category.Enemy, Category.PlayerBullet);
            int bulletHits = 0, enemyHits = 0;
            bullet.OnCollision += (g1, g2) => { Assert.Same(enemy, g2); bulletHits++; };
            enemy.OnCollision += (g1, g2) => { Assert.Same(bullet, g2); enemyHits++; };

            Step();
            Step();
            Assert.True(bulletHits > 0 && enemyHits > 0);
            Assert.True(bullet.Colliding && enemy.Colliding);

            // Moving the bullet 500 pixels left ends the overlap, and Colliding must then clear on
            // both sides.
            bullet.position.X = -500;
            Step();
            Step();
            Assert.False(bullet.Colliding);
            Assert.False(enemy.Colliding);
        }

        [Fact]
        public void Equal_teams_or_unmatched_categories_never_collide()
        {
            int hits = 0;
            // a and b overlap and match each other's categories but share team 2, so the team rule
            // alone keeps them apart. c, on team 1, overlaps both, but neither a nor b lists
            // Shield, and c lists nothing.
            Geom a = Box(0, 0, 2, Category.Enemy, Category.PlayerBullet);
            Geom b = Box(10, 0, 2, Category.PlayerBullet, Category.Enemy);
            Geom c = Box(20, 0, 1, Category.Shield);
            foreach (Geom geom in new[] { a, b, c })
                geom.OnCollision += (g1, g2) => hits++;

            Step();
            Step();
            Assert.Equal(0, hits);
            Assert.False(a.Colliding || b.Colliding || c.Colliding);
        }

        [Fact]
        public void RemoveFromManager_takes_a_geom_out_and_Add_puts_it_back_once()
        {
            // Both geoms are in the manager's list straight after construction, without any call
            // to Add.
            Geom geom = Box(0, 0, 0, Category.EnemyBullet);
            Geom next = Box(0, 0, 0, Category.EnemyBullet);
            Assert.Contains(geom, PhysicManager.Instance.geomList);

            // The geom after the one taken out is still updated in that step, in its new place.
            geom.removeFromManager = true;
            next.position = new Vector2(300, 0);
            // With id set to -1, the later check passes only if the step gives next its current
            // index after geom is taken out.
            next.id = -1;
            Step();
            Assert.DoesNotContain(geom, PhysicManager.Instance.geomList);
            // An X of 280 is the new centre, 300, minus half the width of 40, so next was updated
            // in the same step.
            Assert.Equal(280, next.Rectangle.X);
            Assert.Equal(PhysicManager.Instance.geomList.IndexOf(next), next.id);
            // nbOfGeoms is expected to be one less than the list's count after the removal.
            Assert.Equal(PhysicManager.Instance.geomList.Count - 1, PhysicManager.Instance.nbOfGeoms);

            // With the flag cleared, Add puts geom back, and calling it twice still leaves a
            // single entry.
            geom.removeFromManager = false;
            geom.Add();
            geom.Add();
            Assert.Single(PhysicManager.Instance.geomList, geom);
        }

        [Fact]
        public void Scale_multiplies_the_box_around_its_centre_and_follows_the_offset()
        {
            // Worked through: width 40 times 3 is 120 and height 40 times 1/3 is about 13.3,
            // centred on position plus offset, (110, 100). The left edge is 110 - 60 = 50 and the
            // top 100 - 6.7, about 93, so Update yields (50, 93, 120, 13).
            Geom geom = Box(100, 100, 0, Category.Explosive);
            geom.offset = new Vector2(10, 0);
            geom.Scale(3, 1 / 3f);
            geom.Update();
            Assert.Equal(new Rectangle(50, 93, 120, 13), geom.Rectangle);
            // No Update is called here, yet the Rectangle already reflects the inverse scale. The
            // width is back to 40, and the test accepts 39 or 40 for the height through float
            // rounding.
            geom.Scale(1 / 3f, 3);
            Assert.Equal(40, geom.Rectangle.Width);
            Assert.InRange(geom.Rectangle.Height, 39, 40);
        }
    }
}

namespace Game2.Tests
{
    using System.Linq;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The categories that the game's own objects set agree with what their handlers expect.
    /// </summary>
    [Collection("Game")]
    public class CategoryTests
    {
        readonly GameFixture game;
        /// <summary>
        /// About 16.7 ms, one frame at 60 frames a second, for stepping bullets by hand.
        /// </summary>
        static readonly GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(1000 / 60.0));

        public CategoryTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Sends a bullet from a point along a direction, stepping the game with it.
        /// </summary>
        void Shoot(Bullet bullet, Vector2 from, Vector2 direction, int frames)
        {
            // Reset puts the bullet at from, heading along direction, with 5 as its damage, which
            // is the life the hits below take. Each pass updates the bullet itself and then runs
            // one game frame, and a hit that makes it inactive ends the loop early.
            bullet.Reset(from, direction, 5, 8, 0, 1, 3000, 0);
            for (int i = 0; i < frames && bullet.Active; i++)
            {
                bullet.Update(frame);
                game.Frames(1);
            }
        }

        [Fact]
        public void A_players_bullet_hits_an_enemy_a_boss_and_a_barrel()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER);
            Player gunner = level.PlayerList[0];
            // Targets are placed relative to this point 60 pixels right of the gunner, and the
            // same bullet is reused for all three.
            Vector2 muzzle = gunner.geom.position + new Vector2(60, 0);
            Bullet bullet = new AssaultRifleBullet(Vector2.Zero, Vector2.Zero, 5, 8, 0, 1, 3000, 0);

            // Barrel and EnemyRunner take tile coordinates, tiles being 64 pixels wide and 48
            // high. The geom is then moved to an exact spot, and Update rebuilds its rectangle
            // before the shot.
            Barrel barrel = new Barrel((int)muzzle.X / 64 + 2, (int)gunner.geom.position.Y / 48);
            barrel.geom.position = muzzle + new Vector2(100, 0);
            barrel.geom.Update();
            Shoot(bullet, muzzle, Vector2.UnitX, 40);
            Assert.False(bullet.Active);
            Assert.Contains((long)Category.Enemy, barrel.geom.CollidesWith);
            // Each target is switched off after its hit, so the next shot along the same line
            // reaches the next target.
            barrel.Active = false;

            Helico helico = new Helico(level);
            helico.LoadContent();
            // The boss geom is the last one in the manager tagged with this Helico. It is
            // activated by hand and placed 50 pixels above the line of fire.
            Geom boss = PhysicManager.Instance.geomList.Last(g => g.tag == helico);
            boss.Active = true;
            boss.position = muzzle + new Vector2(100, -50);
            Shoot(bullet, muzzle, Vector2.UnitX, 40);
            Assert.False(bullet.Active);
            Assert.True(GameFixture.Get<bool>(helico, "hit"));
            boss.Active = false;

            EnemyRunner runner = new EnemyRunner(level, (int)(muzzle.X + 100) / 64, (int)gunner.geom.position.Y / 48);
            level.CreateEnemy(runner);
            runner.geom.position = muzzle + new Vector2(100, 0);
            Shoot(bullet, muzzle, Vector2.UnitX, 40);
            Assert.False(bullet.Active);
            // The total is written as three hits of 33 points, one for each target.
            Assert.Equal(3 * 33, GameInfo.Instance.playerInfo[0].points);
            // The runner's expected life is written as 15 + 4 + 6 + 1 less the bullet's 5, that is
            // 21.
            Assert.Equal(15f + 4 + 6 + 1 - 5, GameFixture.Get<float>(runner, "life"), 3);
        }

        [Fact]
        public void An_enemys_bullet_hurts_a_player_and_the_defenders_shield_stops_it()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.DEFENDER);
            Player gunner = level.PlayerList[0];
            Player defender = level.PlayerList[1];
            game.Frames(30);

            float life = gunner.life;
            Bullet bullet = new EnemyGunnerBullet(Vector2.Zero, Vector2.Zero, 5, 8, 0, 1, 3000, 0);
            // Fired from 150 pixels above and straight down (screen Y grows downward), the shot
            // must take 5 from the gunner.
            Shoot(bullet, gunner.geom.position + new Vector2(0, -150), Vector2.UnitY, 60);
            Assert.False(bullet.Active);
            Assert.Equal(life - 5, gunner.life);

            // The shield stands 80 pixels before the defender, across its aim.
            game.Press(Buttons.B, 1);
            Assert.True(defender.special.Active);
            life = defender.life;
            int points = GameInfo.Instance.playerInfo[1].points;
            // Shot from 300 pixels to the right and flying left into the shield, the bullet leaves
            // the defender's life unchanged and raises its points.
            Shoot(bullet, defender.geom.position + new Vector2(300, 0), -Vector2.UnitX, 60);
            Assert.False(bullet.Active);
            Assert.Equal(life, defender.life);
            Assert.True(GameInfo.Instance.playerInfo[1].points > points);
        }

        [Fact]
        public void A_player_picks_up_a_power_up_and_equal_teams_never_collide()
        {
            Level level = game.StartLevel(1, PlayerType.GUNNER, PlayerType.MEDIC);
            Player gunner = level.PlayerList[0];
            game.Frames(30);

            // A player's bullet passes through the other players.
            Player medic = level.PlayerList[1];
            float life = medic.life;
            Bullet bullet = new AssaultRifleBullet(Vector2.Zero, Vector2.Zero, 5, 8, 0, 1, 3000, 0);
            // The bullet crosses the medic from 100 pixels to its left and is still active after
            // 30 frames, and the medic loses no life.
            Shoot(bullet, medic.geom.position + new Vector2(-100, 0), Vector2.UnitX, 30);
            Assert.True(bullet.Active);
            Assert.Equal(life, medic.life);

            // The power-up is dropped 30 pixels below the gunner, and within 120 frames
            // powerUpActive must show it was picked up.
            level.CreateNewPowerUp(gunner.geom.position + new Vector2(0, 30));
            game.Until(() => GameFixture.Get<bool>(gunner, "powerUpActive"), 120);
        }
    }
}
