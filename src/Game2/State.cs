/*
 * Base AI state with empty Enter, Execute and Exit hooks. Enemy.ChangeState calls Exit on the old
 * state and Enter on the new one, and Enemy.ManageState calls Execute on each active, unfrozen
 * frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class State
    {
        protected float timerChangeState;
        protected float changeStateInterval;
        protected float distance = 1200;
        protected Random random;

        public State() {

        }

        public virtual void Enter(Enemy enemy) {

        }

        public virtual void Execute(GameTime gameTime, Enemy enemy) {

        }

        public virtual void Exit(Enemy enemy) {

        }
    }
}
