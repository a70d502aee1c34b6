/*
 * Defines the medic player, which holds a submachine gun and a healing gun, with activeWeapon
 * pointing at the one in use. Both are built in the constructor with values raised by the player's
 * stored fire power and special power. ActivateSpecial toggles between them, and FireWeapon and
 * StopWeapon act only on the active one, while UpdateBothWeapons and DrawWeapon update and draw
 * both every frame.
 */
using Microsoft.Xna.Framework;

namespace Game2
{
    class Medic : Player
    {        
        HealingGun healingGun;
        Weapon activeWeapon;

        public Medic(Level level, Vector2 position, int id)
            :base(level, position, PlayerType.MEDIC, id)
        {
            // Every point of fire power lowers the time between shots by 2 and raises the bullet speed
            // and damage; at fire power 3, 100 becomes 94, 2.5 becomes 2.7 and 14 becomes 14.5.
            int firingTimeDecreasePlus = GameInfo.Instance.playerInfo[id].firePower * 2;
            float damagePlus = (float)GameInfo.Instance.playerInfo[id].firePower * 2 / 30;
            float bulletSpeedPlus = GameInfo.Instance.playerInfo[id].firePower / 6F;
            weapon = new SubmachineGun(25, 100 - firingTimeDecreasePlus, 10, 14 + bulletSpeedPlus, 2.5F + damagePlus, 1400, 3500, id);
            activeWeapon = weapon;

            // Each point of special power lowers the special's first value by 1000 and adds 0.25
            // to healing; at special power 2, 70000 becomes 68000, and the healing argument
            // becomes 3.5 times the number of players, so 7 with two players.
            int recuperationMagazinePlus = GameInfo.Instance.playerInfo[id].specialPower * 1000;
            float healingPlus = (float) GameInfo.Instance.playerInfo[id].specialPower / 4;                        
            healingGun = new HealingGun(30, 80, 8, 5, (3 + healingPlus) * GameInfo.Instance.numberOfPlayer, 50000, 4000, id);
            special = new HealingSpecial(70000 - recuperationMagazinePlus, 1000000, id);
            // The special is marked ready and stored in the player's shared info as soon as the
            // medic is built.
            GameInfo.Instance.playerInfo[id].specialReady = true;
            GameInfo.Instance.playerInfo[id].special = special;
        }

        public override void ActivateSpecial()
        {
            // StopWeapon only reaches the active weapon, so the old one is stopped before the
            // switch; otherwise it could keep firing after activeWeapon changes.
            activeWeapon.StopFire();
            SoundManagerInGame.Instance.PlaySound(SoundInGame.SwitchGun);
            // Switching to the healing gun starts the medic emitter; switching back stops it and
            // deactivates the special.
            if(activeWeapon is SubmachineGun)
            {                
                ParticleManager.Instance.medicEmitter.Start();
                activeWeapon = healingGun;
            }
            else
            {
                ParticleManager.Instance.medicEmitter.Stop();
                activeWeapon = weapon;
                special.Deactivate();
            }
            base.ActivateSpecial();
        }

        public override void FireWeapon()
        {
            if(activeWeapon is HealingGun)
            {
                // Every shot of the healing gun activates the special; it is deactivated only when
                // ActivateSpecial switches back to the submachine gun.
                special.Activate();
            }
            activeWeapon.Fire();
        }

        public override void StopWeapon()
        {
            activeWeapon.StopFire();
        }

        // second weapon update, to keep two separate weapons
        public override void UpdateBothWeapons(GameTime gameTime, Vector2 position, Vector2 firingDirection, Vector2 specialDirection, Vector2 flashDirection, int side)
        {
            // When crouched, both weapons are placed 21 pixels forward along side and 26 pixels
            // lower, and each uses its own aim direction as its flash direction; when standing,
            // both share the given position and flashDirection.
            if (isCrouched)
            {
                healingGun.Update(gameTime, new Vector2(position.X + 21 * side, position.Y + 26), specialDirection, specialDirection, side);
                weapon.Update(gameTime, new Vector2(position.X + 21 * side, position.Y + 26), firingDirection, firingDirection, side);
            }
            else
            {
                healingGun.Update(gameTime, position, specialDirection, flashDirection, side);
                weapon.Update(gameTime, position, firingDirection, flashDirection, side);
            }
        }

        public override void DrawWeapon(GameTime gameTime)
        {
            weapon.Draw(gameTime);
            healingGun.Draw(gameTime);
        }
    }
}
