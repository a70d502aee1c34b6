using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// Gunner slows to a crawl toward the nearest living player, then goes back to chasing after
    /// changeStateInterval.
    /// </summary>
    public class AttackState : State
    {
        public AttackState()
            : base()
        {
            random = new Random();
        }
        public override void Enter(Enemy enemy)
        {
            // changeStateInterval is not set here, so it keeps whatever value State gives it.
            distance = 1500;
        }
        public override void Execute(GameTime gameTime,Enemy enemy)
        {
            Vector2 distanceP = new Vector2();
            Vector2 closest = new Vector2(5000, 5000);
            bool person = false;

            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playerInfo[i].initialized && GameInfo.Instance.playerInfo[i].active && GameInfo.Instance.playerInfo[i].alive)
                {
                    distanceP = GameInfo.Instance.playerInfo[i].position - enemy.geom.position;
                    // Unlike the chase state there is no range check; every living player counts,
                    // whatever the distance.
                    if (enemy.type == EnemyType.Gunner)
                    {
                        timerChangeState += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (timerChangeState > changeStateInterval)
                        {
                            timerChangeState = 0;                           
                            enemy.ChangeState(new RunToTargetState());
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
            // Movement is set, not ramped: 0.1 toward the nearest player's side.
            if (closest.X > 0 && person != false)
            {
                ((WalkingEnemy)enemy).movement = 0.1f;
            }
            else if (person)
            {
                ((WalkingEnemy)enemy).movement = -0.1f;
            }


        }
        public override void Exit(Enemy enemy)
        {
            ((WalkingEnemy)enemy).movement = 0;
        }
    }
}
