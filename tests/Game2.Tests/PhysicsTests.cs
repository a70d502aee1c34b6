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
        static readonly GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(16));

        public PhysicsTests()
        {
            PhysicManager.Instance.Unload();
            PhysicManager.Instance.Initialize();
        }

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
            Geom bullet = Box(0, 0, 0, Category.PlayerBullet);
            Geom enemy = Box(30, 0, 2, Category.Enemy, Category.PlayerBullet);
            int bulletHits = 0, enemyHits = 0;
            bullet.OnCollision += (g1, g2) => { Assert.Same(enemy, g2); bulletHits++; };
            enemy.OnCollision += (g1, g2) => { Assert.Same(bullet, g2); enemyHits++; };

            Step();
            Step();
            Assert.True(bulletHits > 0 && enemyHits > 0);
            Assert.True(bullet.Colliding && enemy.Colliding);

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
            Geom geom = Box(0, 0, 0, Category.EnemyBullet);
            Assert.Contains(geom, PhysicManager.Instance.geomList);

            geom.removeFromManager = true;
            Step();
            Assert.DoesNotContain(geom, PhysicManager.Instance.geomList);

            geom.removeFromManager = false;
            geom.Add();
            geom.Add();
            Assert.Single(PhysicManager.Instance.geomList, geom);
        }

        [Fact]
        public void Scale_multiplies_the_box_around_its_centre_and_follows_the_offset()
        {
            Geom geom = Box(100, 100, 0, Category.Explosive);
            geom.offset = new Vector2(10, 0);
            geom.Scale(3, 1 / 3f);
            geom.Update();
            Assert.Equal(new Rectangle(50, 93, 120, 13), geom.Rectangle);
            geom.Scale(1 / 3f, 3);
            Assert.Equal(40, geom.Rectangle.Width);
            Assert.InRange(geom.Rectangle.Height, 39, 40);
        }
    }
}
