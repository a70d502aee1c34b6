/*
 * Moves a walking enemy toward the nearest initialized, active, living player within 1500 units,
 * changing its movement by 0.02 per frame within ±0.75, and stores that player's position in
 * enemy.target. A Gunner with a player in range switches to AttackState once its random interval
 * runs out; Exit sets movement to 0.
 */
using System;
using Microsoft.Xna.Framework;

namespace Game2
{
    public class RunToTargetState:State
    {
        public RunToTargetState()
            : base()
        {
            random = new Random();
        }

        public override void Enter(Enemy enemy)
        {
            distance = 1500;
            changeStateInterval = random.Next(1500, 3500);
        }

        public override void Execute(GameTime gameTime,Enemy enemy)
        {
            Vector2 distanceP = new Vector2();
            // Starts at about 7071 units, beyond the 1500 range, so the first player in range
            // always becomes the closest.
            Vector2 closest = new Vector2(5000, 5000);
            bool person = false;

            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playerInfo[i].initialized &&GameInfo.Instance.playerInfo[i].active && GameInfo.Instance.playerInfo[i].alive)
                {
                    distanceP = GameInfo.Instance.playerInfo[i].position - enemy.geom.position;
                    if (Math.Abs(distanceP.Length()) < distance)
                    {
                        if (enemy.type == EnemyType.Gunner)
                        {
                            // Advanced once per player in range, so with two players in range the
                            // interval runs out twice as fast.
                            timerChangeState += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (timerChangeState > changeStateInterval)
                            {
                                timerChangeState = 0;
                                enemy.ChangeState(new AttackState());
                            }
                        }
                        person = true;
                        if (Math.Abs(distanceP.Length()) < Math.Abs(closest.Length()))
                        {
                            enemy.target = GameInfo.Instance.playerInfo[i].position;
                            closest = distanceP;
                        }
                    }
                }
            }
            // closest is the player's offset from the enemy, so a positive X means the player is
            // to the right; with no one in range movement keeps its value. Each cast needs a
            // WalkingEnemy, or it throws InvalidCastException.
            if (closest.X > 0 && person != false)
            {
                ((WalkingEnemy)enemy).movement += 0.02f;
            }
            else if (person)
            {
                ((WalkingEnemy)enemy).movement += -0.02f;
            }
            // From rest, 38 frames of 0.02 reach 0.76, which is clamped to 0.75.
            if (((WalkingEnemy)enemy).movement > 0.75f)
            {
                ((WalkingEnemy)enemy).movement = 0.75f;
            }
            else if (((WalkingEnemy)enemy).movement < -0.75f)
            {
                ((WalkingEnemy)enemy).movement = -0.75f;
            }
        }

        public override void Exit(Enemy enemy)
        {

            ((WalkingEnemy)enemy).movement = 0;
        }
    }
}
