/*
 * Runs an enemy's attack phase: each Execute collects the initialized, active, living players
 * within distance, stops the weapon when there are none, and otherwise aims at one of them and
 * fires. The target is drawn at random from that list every 2000 ms, and a Gunner hands over to
 * RunToTargetState when its random interval runs out. Exit stops the weapon, so leaving through
 * ChangeState does not leave it firing.
 */
using Microsoft.Xna.Framework;

using System;
using System.Collections.Generic;

namespace Game2
{
    public class AttackState : State
    {
        /// <summary>
        /// Holds player slot indices rebuilt on every Execute; target indexes this list, not
        /// playerInfo.
        /// </summary>
        private List<int> possibleTargets;
        private int target;

        private float targetTimerInterval = 2000;
        /// <summary>
        /// Starts above targetTimerInterval, so a new AttackState picks a target on its first frame
        /// with a player in range instead of waiting 2000 ms.
        /// </summary>
        private float chooseTargetTimer = 3000;

        public AttackState()
        {
            random = new Random();
            possibleTargets = new List<int>();
            distance = 1150;
        }

                
        public override void Enter(Enemy enemy)
        {
            // Random.Next excludes its upper bound, so a Gunner stays in this state for 1500 to
            // 3499 ms before running again.
            changeStateInterval = random.Next(1500, 3500);
        }

        //attaque le joueur
        public override void Execute(GameTime gameTime, Enemy enemy)
        {
            // These are cleared every frame, so they stay set only on frames that reach Fire
            // below.
            Vector2 distanceVector = Vector2.Zero;
            enemy.firingDirection = Vector2.Zero;
            enemy.attack = false;
            possibleTargets.Clear();

            if (enemy.type == EnemyType.Gunner)
            {
                timerChangeState += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                //change l action de son arme
                if (timerChangeState > changeStateInterval)
                {
                    timerChangeState = 0;
                    enemy.ChangeState(new RunToTargetState());
                    // Exit has stopped the weapon; going on here would fire it again on the run.
                    return;
                }
            }

            for (int i = 0; i < 4; ++i)
            {
                if (GameInfo.Instance.playerInfo[i].initialized && GameInfo.Instance.playerInfo[i].active && GameInfo.Instance.playerInfo[i].alive)
                {
                    distanceVector = GameInfo.Instance.playerInfo[i].position - enemy.geom.position;

                    //verifie si la distance du joueur avec l'ennemi est dans le champs de vision
                    if (Math.Abs(distanceVector.Length()) < distance)
                    {
                        possibleTargets.Add(i);
                    }                    
                }
            }
            
            if (possibleTargets.Count == 0)
            {
                enemy.weapon.StopFire();
                return;
            }
            else
            {
                //update the target timer
                chooseTargetTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (chooseTargetTimer > targetTimerInterval)
                {
                    chooseTargetTimer = 0;
                    // The list can shrink between draws and leave target past its end; the check
                    // below then skips aiming until the next draw, up to 2000 ms later.
                    target = random.Next(possibleTargets.Count);
                }

                //si le joueur est initialisé
                if (target < possibleTargets.Count && GameInfo.Instance.playerInfo[possibleTargets[target]].initialized)
                {
                    enemy.firingDirection = GameInfo.Instance.playerInfo[possibleTargets[target]].position - enemy.geom.position;
                    if (enemy.firingDirection.X > 0)
                    {
                        enemy.side = 1;
                    }
                    else
                    {
                        enemy.side = -1;
                    }
                    enemy.attack = true;
                    enemy.weapon.Fire();
                }
            }
        }

        
        public override void Exit(Enemy enemy)
        {
            enemy.weapon.StopFire();
        }
    }
}
