/*
 * Implements a state that drives a walking enemy away from the nearest living player within 500
 * units. Each Execute scans the four player slots, stores the closest player's position as the
 * enemy's target, nudges movement away from it by 0.02, and clamps movement to ±0.75; Exit resets
 * movement to zero. Gunners also count time while a player is near and switch to an attack state
 * once a random interval passes.
 */
using Microsoft.Xna.Framework;
using System;

namespace Game2
{
    public class RunAwayState : State
    {
        public RunAwayState()
        {
            random = new Random();
        }

        public override void Enter(Enemy enemy)
        {
            distance = 500;
            // The interval is drawn again on every Enter, between 1500 and 3499 ms.
            changeStateInterval = random.Next(1500, 3500);
        }

        public override void Execute(GameTime gameTime, Enemy enemy)
        {
            Vector2 vector = Vector2.Zero;
            // This starting vector is about 7071 long, more than the 500 range, so the first
            // detected player always replaces it.
            Vector2 closestPlayerVector = new Vector2(5000, 5000);

            bool playerDetected = false;
            for (int i = 0; i < 4; i++)
            {
                if(GameInfo.Instance.playerInfo[i].initialized && GameInfo.Instance.playerInfo[i].active && GameInfo.Instance.playerInfo[i].alive)
                {
                    vector = GameInfo.Instance.playerInfo[i].position - enemy.geom.position;

                    if (Math.Abs(vector.Length()) < distance)
                    {
                        if (enemy.type == EnemyType.Gunner)
                        {
                            // The timer grows once per nearby player, so with two players in range
                            // it runs twice as fast; after ChangeState, the loop and the movement
                            // update below still run in this call.
                            timerChangeState += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (timerChangeState > changeStateInterval)
                            {
                                timerChangeState = 0;
                                enemy.ChangeState(new AttackState());
                            }
                        }

                        playerDetected = true;

                        if (Math.Abs(vector.Length()) < Math.Abs(closestPlayerVector.Length()))
                        {
                            enemy.target = GameInfo.Instance.playerInfo[i].position;
                            closestPlayerVector = vector;
                        }
                    }
                }
            }

            // A player to the right pushes movement negative, away from it; at 0.02 per frame,
            // reaching the 0.75 cap from rest takes 38 frames. The casts require the enemy to be a
            // WalkingEnemy.
            if (closestPlayerVector.X > 0 && playerDetected != false)
            {
                ((WalkingEnemy)enemy).movement += -0.02F;
            }
            else if (playerDetected != false)
            {
                ((WalkingEnemy)enemy).movement += 0.02F;
            }

            if (((WalkingEnemy)enemy).movement > 0.75F)
            {
                ((WalkingEnemy)enemy).movement = 0.75F;
            }
            else if (((WalkingEnemy)enemy).movement < -0.75F)
            {
                ((WalkingEnemy)enemy).movement = -0.75F;
            }
        }

        public override void Exit(Enemy enemy)
        {
            ((WalkingEnemy)enemy).movement = 0;
        }
    }
}
