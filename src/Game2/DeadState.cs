/*
 * Entering the dead state stops an enemy's weapon firing, if it has one.
 */
namespace Game2 {
	internal class DeadState : State {

		public override void Enter (Enemy enemy) {
			if (enemy.weapon != null)
				enemy.weapon.StopFire ();
			base.Enter (enemy);
		}
	}
}
