/*
 * Enumerates the in-game music tracks and sound effects. The sound effect values are passed to
 * SoundManagerInGame.PlaySound to choose which effect plays. In the music list, boss tracks follow
 * the stage tracks for levels 1, 2, 3 and 6.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace Game2
{
    enum MusicInGame
    {
        Music1,
        Level1Boss,
        Music2,
        Level2Boss,
        Music3,
        Level3Boss,
        Music4,
        Music5,
        Music6,
        Level6Boss,
        Music7,
        Music8
    }
    enum SoundInGame
    {
        AssaultRifleFire,
        AssaultRifleReload,
        SubmachineGunFire,
        SubmachineGunReload,
        EnemySniperRifleFire,
        SniperRifleFire,
        SniperRifleFireSpecial,
        SniperRifleReload,
        HealingGunFire,
        HealingBulletHit,
        ShotgunFire,
        ShotgunReload,
        ShotgunPump,
        Grenade,
        /// <summary>
        /// The tank also plays this for each explosion in its death sequence.
        /// </summary>
        BarelExplosion,
        BulletImpactFlesh,
        BulletImpactRobot,
        BulletImpactMetal,
        BulletImpactLaser,
        BulletExplosion,
        PlayerGrunt,
        ArtilleryFire,
        ArtilleryExplosion,
        HelicoShot,
        HeadShot,
        RobotExplosion1,
        RobotExplosion2,
        RobotExplosion3,
        /// <summary>
        /// The tank also plays this each time it launches a grenade.
        /// </summary>
        SpawnerPop,
        FlameThrower,
        RobotHurt,
        CrusherDown,
        CrusherUp,
        CrusherImpact,
        MonkeyHurt,
        MonkeyDie,
        GrenadeLaunch,
        Shield1,
        Shield2,
        Bridge,
        PowerUpIn,
        PowerUpOut,
        SwitchGun
    }
}
