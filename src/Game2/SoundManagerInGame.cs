/*
 * Plays in-game sound effects and cross-fades level music through one shared object reached via
 * Instance. Initialize must run first. It loads the effects used on any level from
 * GameInfo.Instance.inGameContent. Then, based on GameInfo.Instance.level, it loads that level's
 * music as silent looped instances plus any level-only effects, and sets the flag that lets
 * PlaySound and PlayMusic act. PlaySound maps a SoundInGame value to one effect, scaling a fixed
 * per-sound loudness by the player's sound setting and drawing a random variant for impact and
 * grunt groups. PlayMusic moves the playing track into a "last" slot and starts the requested one
 * at zero volume; repeated Update calls then raise the new track toward the music setting and
 * lower the old one until it stops.
 */
using System;
using Microsoft.Xna.Framework.Audio;

namespace Game2
{
    /// <summary>
    /// The constructor has no access modifier, so it is private and the static field below holds
    /// the only object; all loaded sounds and music state live in its fields and persist between
    /// calls.
    /// </summary>
    sealed class SoundManagerInGame
    {
        /// <summary>
        /// Built by the static field initializer; the constructor only sizes the variant arrays, so
        /// no sound exists until Initialize runs.
        /// </summary>
        static readonly SoundManagerInGame instance = new SoundManagerInGame();
        /// <summary>
        /// Overwritten with GameInfo.Instance.soundVolume at the start of each PlaySound call, so
        /// an outside write lasts only until the next sound; music loudness comes from
        /// GameInfo.Instance.musicVolume instead.
        /// </summary>
        public float volume = 1;
        /// <summary>
        /// Stays null until Initialize creates it; PlaySound's initialized check keeps the random
        /// variant picks from reaching it earlier.
        /// </summary>
        Random random;
        /// <summary>
        /// Set by Initialize and never cleared here; PlaySound, PlayMusic and StopMusic do nothing
        /// while it is false, but Update does not check it.
        /// </summary>
        bool initialized = false;

        //music du level1
        SoundEffect music1;
        /// <summary>
        /// A track field is filled only on the level that loads it and stays null on every other
        /// level; each loaded track gets one looped SoundEffectInstance at Volume 0, the point
        /// Update's fade-in starts from.
        /// </summary>
        SoundEffectInstance music1Instance;
        //music Boss du level1
        SoundEffect musicBoss1;
        /// <summary>
        /// The boss fields are named by index, not by the level that loads them: musicBoss1 is
        /// loaded on level 2, musicBoss2 on level 7, musicBoss3 on level 3 and musicBoss6 on level
        /// 6.
        /// </summary>
        SoundEffectInstance musicBoss1Instance;
        //music du level 2
        SoundEffect music2;
        SoundEffectInstance music2Instance;
        //music Boss du level2
        SoundEffect musicBoss2;
        SoundEffectInstance musicBoss2Instance;
        //music du level 3
        SoundEffect music3;
        SoundEffectInstance music3Instance;
        //music Boss du level3
        SoundEffect musicBoss3;
        SoundEffectInstance musicBoss3Instance;
        //music du level 4
        SoundEffect music4;
        SoundEffectInstance music4Instance;
        //music du level 5
        SoundEffect music5;
        SoundEffectInstance music5Instance;
        //music du level 6
        SoundEffect music6;
        SoundEffectInstance music6Instance;
        //music Boss du level 6
        SoundEffect musicBoss6;
        SoundEffectInstance musicBoss6Instance;
        //music du level 7
        SoundEffect music7;
        SoundEffectInstance music7Instance;
        //music du level 8
        SoundEffect music8;
        SoundEffectInstance music8Instance;

        /// <summary>
        /// Track that Update fades out. PlayMusic fills it with whatever was current, and the
        /// reference is kept after Update stops it.
        /// </summary>
        SoundEffectInstance musicLastInstance;
        /// <summary>
        /// Track that Update fades in. It is null until the first PlayMusic call, and Update reads
        /// it without a null check, so PlayMusic has to run before Update.
        /// </summary>
        SoundEffectInstance musicCurrentInstance;

        //sound pour les armes
        SoundEffect assaultRifleFire;
        SoundEffect assaultRifleReload;
        SoundEffect submachineGunFire;
        SoundEffect submachineGunReload;
        SoundEffect sniperRifleFire;
        SoundEffect sniperRifleReload;
        SoundEffect sniperRifleFireSpecial;
        SoundEffect healingGunFire;
        SoundEffect healingBulletHit;
        SoundEffect shotgunFire;
        SoundEffect shotgunReload;
        SoundEffect shotgunPump;
        SoundEffect grenade;
        SoundEffect barelExplosion;
        SoundEffect bulletExplosion;
        SoundEffect bulletImpactFlesh;
        /// <summary>
        /// Variant groups: each PlaySound call picks one entry at random, so consecutive hits can
        /// repeat the same variant.
        /// </summary>
        SoundEffect[] bulletImpactRobot;
        SoundEffect[] bulletImpactMetal;
        SoundEffect[] bulletImpactLaser;
        SoundEffect[] playerGrunt;
        SoundEffect[] robotGrunt;
        SoundEffect[] monkeyGrunt;
        /// <summary>
        /// Loaded only on level 2, together with the monkeyGrunt entries; on other levels these
        /// stay null.
        /// </summary>
        SoundEffect monkeyDie;
        SoundEffect grenadeLaunch;
        SoundEffect shield1;
        SoundEffect shield2;


        /// <summary>
        /// Loaded only on level 2.
        /// </summary>
        SoundEffect bridge;
        //sound pour les pickup
        SoundEffect powerUpIn;
        SoundEffect powerUpOut;
        SoundEffect switchGun;

        //sound pour les robots et monkeys
        SoundEffect enemySniperRifleFire;
        SoundEffect artilleryFire;
        SoundEffect artilleryExplosion;
        SoundEffect helicoShot;
        SoundEffect headShot;

        /// <summary>
        /// Three separate effects, each chosen by the caller through its own SoundInGame value
        /// rather than picked at random.
        /// </summary>
        SoundEffect robotExplosion1;
        SoundEffect robotExplosion2;
        SoundEffect robotExplosion3;

        //sound pour les spawner
        SoundEffect spawnerPop;

        /// <summary>
        /// Loaded only on level 6.
        /// </summary>
        SoundEffect flameThrower;

        /// <summary>
        /// The crusher effects are loaded only on level 8.
        /// </summary>
        SoundEffect crusherDown;
        SoundEffect crusherUp;
        SoundEffect crusherImpact;

        SoundManagerInGame()
        {
            // Each length must match the slots Initialize fills and the bound PlaySound passes to
            // random.Next. For example, robotGrunt has 9 slots, the assets robotHurt1 to
            // robotHurt9 fill indices 0 to 8, and Next(9) returns 0 to 8.
            playerGrunt = new SoundEffect[5];
            robotGrunt = new SoundEffect[9];
            monkeyGrunt = new SoundEffect[4];
            bulletImpactRobot = new SoundEffect[9];
            bulletImpactMetal = new SoundEffect[3];
            bulletImpactLaser = new SoundEffect[3];
        }

        public static SoundManagerInGame Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Needs GameInfo.Instance.inGameContent to exist. ContentManager.Load throws on a missing
        /// asset; because initialized is set first, such a failure leaves the object marked
        /// initialized but only partly loaded.
        /// </summary>
        public void Initialize(int levelId)
        {
            initialized = true;
            // Used only to pick variants in PlaySound.
            random = new Random();

            //sound global
            assaultRifleFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/AssaultRifleFire");
            assaultRifleReload = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/AssaultRifleReload");
            submachineGunFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/SubmachineGunFire");
            submachineGunReload = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/SubmachineGunReload");
            sniperRifleFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/SniperRifleFire");
            sniperRifleReload = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/SniperRifleReload");
            healingGunFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/HealingGunFire");
            healingBulletHit = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/HealingBulletHit");
            sniperRifleFireSpecial = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/SniperRifleFireSpecial");
            shotgunFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/ShotgunFire");
            shotgunReload = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/ShotgunReload");
            shotgunPump = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/ShotgunPump");
            grenade = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/Grenade");
            barelExplosion = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/objects/barelexposion");
            bulletImpactFlesh = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactflesh");
            bulletExplosion = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/bulletExplosion");
            grenadeLaunch = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/grenadeLaunch");
            switchGun = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/switchgun");
            shield1 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/shield1");
            shield2 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/shield2");


            powerUpIn = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/powerUpIn");
            powerUpOut = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/powerUpOut");

            //bullet impact
            bulletImpactRobot[0] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot1");
            bulletImpactRobot[1] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot2");
            bulletImpactRobot[2] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot3");
            bulletImpactRobot[3] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot4");
            bulletImpactRobot[4] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot5");
            bulletImpactRobot[5] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot6");
            bulletImpactRobot[6] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot7");
            bulletImpactRobot[7] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot8");
            bulletImpactRobot[8] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactrobot9");

            bulletImpactMetal[0] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactmetal1");
            bulletImpactMetal[1] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactmetal2");
            bulletImpactMetal[2] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactmetal3");

            bulletImpactLaser[0] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactlaser1");
            bulletImpactLaser[1] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactlaser2");
            bulletImpactLaser[2] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/impact/bulletimpactlaser3");

            //player voice
            playerGrunt[0] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/player/grunt1");
            playerGrunt[1] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/player/grunt2");
            playerGrunt[2] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/player/grunt3");
            playerGrunt[3] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/player/grunt4");
            playerGrunt[4] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/player/grunt5");

            //enemy voice
            robotGrunt[0] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt1");
            robotGrunt[1] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt2");
            robotGrunt[2] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt3");
            robotGrunt[3] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt4");
            robotGrunt[4] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt5");
            robotGrunt[5] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt6");
            robotGrunt[6] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt7");
            robotGrunt[7] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt8");
            robotGrunt[8] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/robotHurt9");
            enemySniperRifleFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/EnemySniperRifleFire");
            artilleryFire = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/ArtilleryFire");
            artilleryExplosion = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/tankexplosion");
            helicoShot = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/helicoshot");
            headShot = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/shot24");

            robotExplosion1 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/robotexplosion1");
            robotExplosion2 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/robotexplosion2");
            robotExplosion3 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/robotexplosion3");

            spawnerPop = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/spawnerpop");

            // These blocks all test the same value, so for levels 1 to 8 exactly one runs. Any
            // other level loads no music, which leaves every track null and makes PlayMusic throw
            // when it sets Volume.
            if (GameInfo.Instance.level == 1)
            {
                //music level
                music1 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music1");
                // CreateInstance gives a player whose volume can be changed while it plays;
                // looping keeps the track running until PlayMusic hands it to the fade-out or
                // StopMusic stops it.
                music1Instance = music1.CreateInstance();
                music1Instance.IsLooped = true;
                music1Instance.Volume = 0;
            }
            if (GameInfo.Instance.level == 2)
            {
                // Playing SoundInGame.Bridge, MonkeyHurt or MonkeyDie on any level but 2 reaches a
                // null effect or null array slot and throws a NullReferenceException.
                bridge = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/bridge");
                //music level
                music2 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music4");
                music2Instance = music2.CreateInstance();
                music2Instance.IsLooped = true;
                music2Instance.Volume = 0;

                //music boss
                musicBoss1 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/monkeyBoss");
                musicBoss1Instance = musicBoss1.CreateInstance();
                musicBoss1Instance.IsLooped = true;
                musicBoss1Instance.Volume = 0;
                //sound monkey
                monkeyGrunt[0] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/monkey1");
                monkeyGrunt[1] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/monkey2");
                monkeyGrunt[2] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/monkey3");
                monkeyGrunt[3] = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/monkey4");
                monkeyDie = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/monkeyDie");
            }
            if (GameInfo.Instance.level == 3)
            {
                //music level
                music3 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music3");
                music3Instance = music3.CreateInstance();
                music3Instance.IsLooped = true;
                music3Instance.Volume = 0;

                //music boss
                musicBoss3 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/spiderBoss");
                musicBoss3Instance = musicBoss3.CreateInstance();
                musicBoss3Instance.IsLooped = true;
                musicBoss3Instance.Volume = 0;
            }
            if (GameInfo.Instance.level == 4)
            {
                //music level
                music4 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music2");
                music4Instance = music4.CreateInstance();
                music4Instance.IsLooped = true;
                music4Instance.Volume = 0;
            }
            if (GameInfo.Instance.level == 5)
            {
                //music level
                music5 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music4");
                // Level 5 loads the same asset name as level 2's track, but through its own fields
                // and instance.
                music5Instance = music5.CreateInstance();
                music5Instance.IsLooped = true;
                music5Instance.Volume = 0;
            }
            if (GameInfo.Instance.level == 6)
            {
                //special
                flameThrower = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/Weapons/flamethrower");
                //music level
                music6 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music1");
                music6Instance = music6.CreateInstance();
                music6Instance.IsLooped = true;
                music6Instance.Volume = 0;

                // Requested with MusicInGame.Level6Boss.
                musicBoss6 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/tankBoss");
                musicBoss6Instance = musicBoss6.CreateInstance();
                musicBoss6Instance.IsLooped = true;
                musicBoss6Instance.Volume = 0;
            }
            if (GameInfo.Instance.level == 7)
            {
                //music level
                music7 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music3");
                music7Instance = music7.CreateInstance();
                music7Instance.IsLooped = true;
                music7Instance.Volume = 0;

                // Stored in the musicBoss2 fields, so PlayMusic must be passed
                // MusicInGame.Level2Boss; the asset name is the same one level 3 uses for its
                // boss.
                musicBoss2 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/spiderBoss");
                musicBoss2Instance = musicBoss2.CreateInstance();
                musicBoss2Instance.IsLooped = true;
                musicBoss2Instance.Volume = 0;
            }
            if (GameInfo.Instance.level == 8)
            {
                //music level
                music8 = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/music/music5");
                music8Instance = music8.CreateInstance();
                music8Instance.IsLooped = true;
                music8Instance.Volume = 0;

                // The three Crusher cases in PlaySound need level 8 to be loaded; on other levels
                // these fields are null.
                crusherDown = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/crusherdown");
                crusherUp = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/crusherdown");
                crusherImpact = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/crusherimpact");
            }
        }

        /// <summary>
        /// Plays one fire-and-forget copy of the chosen effect at a fixed per-sound factor times
        /// the sound setting, with pitch 0 and pan 0, which means unchanged pitch and centred.
        /// Example: AssaultRifleFire with soundVolume 0.8 plays at 0.3 × 0.8 = 0.24. A value with
        /// no case, or any call before Initialize, plays nothing.
        /// </summary>
        public void PlaySound(SoundInGame sound)
        {
            if (initialized)
            {
                // Read fresh on each call, so a change in the options applies from the next sound.
                // No factor below exceeds 1, so the product never exceeds the setting.
                volume = GameInfo.Instance.soundVolume;
                switch (sound)
                {
                    case SoundInGame.AssaultRifleFire:
                        assaultRifleFire.Play(0.3f * volume, 0, 0);
                        break;
                    case SoundInGame.AssaultRifleReload:
                        assaultRifleReload.Play(0.4f * volume, 0, 0);
                        break;
                    case SoundInGame.SubmachineGunFire:
                        submachineGunFire.Play(0.2f * volume, 0, 0);
                        break;
                    case SoundInGame.SubmachineGunReload:
                        submachineGunReload.Play(0.7f * volume, 0, 0);
                        break;
                    case SoundInGame.SniperRifleFire:
                        sniperRifleFire.Play(0.2f * volume, 0, 0);
                        break;
                    case SoundInGame.SniperRifleReload:
                        sniperRifleReload.Play(0.6f * volume, 0, 0);
                        break;
                    case SoundInGame.SniperRifleFireSpecial:
                        sniperRifleFireSpecial.Play(0.8f * volume, 0, 0);
                        break;
                    case SoundInGame.HealingGunFire:
                        healingGunFire.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.HealingBulletHit:
                        healingBulletHit.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.ShotgunFire:
                        shotgunFire.Play(0.4f * volume, 0, 0);
                        break;
                    case SoundInGame.ShotgunReload:
                        shotgunReload.Play(0.4f * volume, 0, 0);
                        break;
                    case SoundInGame.ShotgunPump:
                        shotgunPump.Play(0.4f * volume, 0, 0);
                        break;
                    case SoundInGame.Grenade:
                        grenade.Play(0.7f * volume, 0, 0);
                        break;
                    case SoundInGame.Shield1:
                        shield1.Play(0.9f * volume, 0, 0);
                        break;
                    case SoundInGame.Shield2:
                        shield2.Play(0.9f * volume, 0, 0);
                        break;
                    case SoundInGame.GrenadeLaunch:
                        grenadeLaunch.Play(0.7f * volume, 0, 0);
                        break;
                    case SoundInGame.EnemySniperRifleFire:
                        enemySniperRifleFire.Play(0.15f * volume, 0, 0);
                        break;
                    case SoundInGame.BarelExplosion:
                        barelExplosion.Play(0.9f * volume, 0, 0);
                        break;
                    case SoundInGame.BulletImpactFlesh:
                        bulletImpactFlesh.Play(0.15f * volume, 0, 0);
                        break;
                    case SoundInGame.BulletExplosion:
                        bulletExplosion.Play(0.45f * volume, 0, 0);
                        break;
                    case SoundInGame.BulletImpactRobot:
                        // random.Next(9) yields 0 to 8, covering all nine loaded impacts; each
                        // call draws independently.
                        bulletImpactRobot[random.Next(9)].Play(0.2f * volume, 0, 0);
                        break;
                    case SoundInGame.BulletImpactMetal:
                        // Next(3) covers indices 0 to 2 of the three metal impacts; the laser
                        // group below uses the same bound for its three entries.
                        bulletImpactMetal[random.Next(3)].Play(0.15f * volume, 0, 0);
                        break;
                    case SoundInGame.BulletImpactLaser:
                        bulletImpactLaser[random.Next(3)].Play(0.3f * volume, 0, 0);
                        break;
                    case SoundInGame.PlayerGrunt:
                        // Next(5) matches the five player grunts loaded at indices 0 to 4.
                        playerGrunt[random.Next(5)].Play(0.9f * volume, 0, 0);
                        break;
                    case SoundInGame.MonkeyHurt:
                        // Only level 2 fills these four slots; elsewhere the chosen slot is null
                        // and Play throws a NullReferenceException.
                        monkeyGrunt[random.Next(4)].Play(0.8f * volume, 0, 0);
                        break;
                    case SoundInGame.RobotHurt:
                        robotGrunt[random.Next(9)].Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.ArtilleryFire:
                        artilleryFire.Play(0.3f * volume, 0, 0);
                        break;
                    case SoundInGame.ArtilleryExplosion:
                        artilleryExplosion.Play(0.6f * volume, 0, 0);
                        break;
                    case SoundInGame.HelicoShot:
                        // The smallest factor in this switch: even with soundVolume at 1 this
                        // plays at 0.05.
                        helicoShot.Play(0.05f * volume, 0, 0);
                        break;
                    case SoundInGame.HeadShot:
                        headShot.Play(0.15f * volume, 0, 0);
                        break;
                    case SoundInGame.RobotExplosion1:
                        robotExplosion1.Play(0.6f * volume, 0, 0);
                        break;
                    case SoundInGame.RobotExplosion2:
                        robotExplosion2.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.RobotExplosion3:
                        robotExplosion3.Play(0.8f * volume, 0, 0);
                        break;
                    case SoundInGame.SpawnerPop:
                        spawnerPop.Play(0.7f * volume, 0, 0);
                        break;
                    case SoundInGame.FlameThrower:
                        // Needs level 6 to be loaded.
                        flameThrower.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.CrusherDown:
                        // The crusher cases need level 8 to be loaded.
                        crusherDown.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.CrusherUp:
                        crusherUp.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.CrusherImpact:
                        crusherImpact.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.MonkeyDie:
                        // Needs level 2 to be loaded, like the monkey grunts.
                        monkeyDie.Play(0.5f * volume, 0, 0);
                        break;
                    case SoundInGame.Bridge:
                        bridge.Play(1f * volume, 0, 0);
                        break;
                    case SoundInGame.PowerUpIn:
                        powerUpIn.Play(1 * volume, 0, 0);
                        break;
                    case SoundInGame.PowerUpOut:
                        powerUpOut.Play(1 * volume, 0, 0);
                        break;
                    case SoundInGame.SwitchGun:
                        switchGun.Play(0.8f * volume, 0, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Switches the background track. The previous current track becomes the one to fade out,
        /// and the requested one restarts from silence; Update does the fading over later calls.
        /// The requested track must have been loaded for the current level, because other instances
        /// are null and the Volume assignment below then throws.
        /// </summary>
        public void PlayMusic(MusicInGame music)
        {
            if (initialized)
            {
                // The track that was playing becomes the one Update fades out. If PlayMusic is
                // called twice before a fade ends, the track still fading is stopped at once.
                if (musicLastInstance != null && !musicLastInstance.IsDisposed)
                    musicLastInstance.Stop();
                // Taken before the switch so the outgoing track is kept. On the first call this
                // copies null, so Update has nothing to fade out.
                musicLastInstance = musicCurrentInstance;
                switch (music)
                {
                    case MusicInGame.Music1:
                        musicCurrentInstance = music1Instance;
                        break;
                    // So on level 2 the boss track is requested as Level1Boss, and on level 7 as
                    // Level2Boss.
                    case MusicInGame.Level1Boss:
                        musicCurrentInstance = musicBoss1Instance;
                        break;
                    case MusicInGame.Music2:
                        musicCurrentInstance = music2Instance;
                        break;
                    case MusicInGame.Level2Boss:
                        musicCurrentInstance = musicBoss2Instance;
                        break;
                    case MusicInGame.Music3:
                        musicCurrentInstance = music3Instance;
                        break;
                    case MusicInGame.Level3Boss:
                        musicCurrentInstance = musicBoss3Instance;
                        break;
                    case MusicInGame.Music4:
                        musicCurrentInstance = music4Instance;
                        break;
                    case MusicInGame.Music5:
                        musicCurrentInstance = music5Instance;
                        break;
                    case MusicInGame.Music6:
                        musicCurrentInstance = music6Instance;
                        break;
                    case MusicInGame.Level6Boss:
                        musicCurrentInstance = musicBoss6Instance;
                        break;
                    case MusicInGame.Music7:
                        musicCurrentInstance = music7Instance;
                        break;
                    case MusicInGame.Music8:
                        musicCurrentInstance = music8Instance;
                        break;
                }
                // Reset because this instance may have played before, for example a level track
                // returning after a boss track; starting at 0 lets Update fade it in from silence.
                musicCurrentInstance.Volume = 0;
                musicCurrentInstance.Play();
            }
        }

        /// <summary>
        /// Stops both tracks at once with no fade, but keeps both references. The IsDisposed checks
        /// skip any instance already disposed.
        /// </summary>
        public void StopMusic()
        {
            if (initialized)
            {
                if (musicLastInstance != null && !musicLastInstance.IsDisposed)
                {
                    musicLastInstance.Stop();
                }
                if (musicCurrentInstance != null && !musicCurrentInstance.IsDisposed)
                {
                    musicCurrentInstance.Stop();
                }
            }
        }

        /// <summary>
        /// Each call moves both fades by one fixed step of 0.005, so fade length depends on how
        /// often this runs. For example, reaching a music setting of 0.5 from 0 takes 100 calls. It
        /// has no initialized check and needs musicCurrentInstance to be non-null.
        /// </summary>
        public void Update()
        {
            if (musicCurrentInstance.Volume < GameInfo.Instance.musicVolume)
            {
                // The last step stops at the setting, so the track plays at the Options volume and
                // never past 1.0, where Volume throws. If the player lowers the music setting, the
                // current track keeps its louder volume, because this only ever raises it.
                musicCurrentInstance.Volume = Math.Min(musicCurrentInstance.Volume + 0.005f, GameInfo.Instance.musicVolume);
            }
            // The old track drops 0.005 per call while above 0.1, then is silenced and stopped in
            // one step; from 0.5 that is about 80 calls. Because the reference is kept, each later
            // call takes the else branch again, setting Volume to 0 and calling Stop on the
            // already stopped instance until PlayMusic replaces it.
            if (musicLastInstance != null && !musicLastInstance.IsDisposed)
            {
                if (musicLastInstance.Volume > 0.1)
                {
                    musicLastInstance.Volume -= 0.005f;
                }
                else
                {
                    // Setting 0 before Stop makes the final step a cut from at most 0.1 to
                    // silence, rather than fading all the way to zero.
                    musicLastInstance.Volume = 0;
                    musicLastInstance.Stop();
                }
            }
        }
    }
}
