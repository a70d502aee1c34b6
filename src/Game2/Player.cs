/*
 * Implements a gamepad-driven platformer character with four playable types that differ in
 * sprites, bounds, weapon handling and power-up effects. Update drives each frame in a fixed
 * order: input, physics, weapon and special, animation, hit flash, death check and the subway
 * parachute. GetInput reads the pad and hands off to CalculateDirections, which snaps the aim into
 * 22.5° sectors and sets side and animAngle. ApplyPhysics integrates velocity, calls DoJump, and
 * resolves tile overlaps in HandleCollisions. OnCollision receives contacts from other geometries,
 * changes life and raises the hit flag. Update turns life at or below zero into Kill.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class Player:DrawableComponent
    {
        /// <summary>
        /// direction0 to direction6 are unit vectors 22.5° apart, at -45°, -22.5°, 0°, 22.5°, 45°,
        /// 67.5° and 90° from +X. Their index matches animAngle, so CalculateDirections and the run
        /// and idle animation switches in Update use the same numbering.
        /// </summary>
        private Vector2 direction0 = new Vector2(0.70710677f, -0.70710677f);
        private Vector2 direction1 = new Vector2(0.9238795f, -0.38268343f);
        private Vector2 direction2 = new Vector2(1, 0f);
        private Vector2 direction3 = new Vector2(0.9238795f, 0.38268343f);
        private Vector2 direction4 = new Vector2(0.70710677f, 0.70710677f);
        private Vector2 direction5 = new Vector2(0.38268343f, 0.9238795f);
        private Vector2 direction6 = new Vector2(0f, 1);
        // Constants for controling horizontal movement
        private const float MoveAcceleration = 10000.0f;
        /// <summary>
        /// JumpMoveAcceleration replaces MoveAcceleration whenever the jump flag is set. At 60 fps
        /// on the ground each frame adds 10000×0.0167≈167 and then multiplies by 0.6, which settles
        /// at v = 0.6v + 100, so v = 250 px/s. In the air the step adds about 33 and multiplies by
        /// 0.92, which settles near 383 and is then clamped to MaxMoveSpeed.
        /// </summary>
        private const float JumpMoveAcceleration = 2000.0f;
        /// <summary>
        /// ActivateParachute lowers this to 90 and DeactivateParachute writes the literal 350 back,
        /// so any other starting value is replaced after the first deactivation.
        /// </summary>
        public float MaxMoveSpeed = 350.0f;
        private const float GroundDragFactor = 0.6f;
        public float AirDragFactor = 0.92f;

        // Constants for controlling vertical movement
        private const float MaxJumpTime = 0.51f;
        /// <summary>
        /// The launch value is negative because DoJump returns it as velocity.Y and gravity adds
        /// positive Y. MaxJumpTime limits the rising phase to 0.51 s of held button.
        /// </summary>
        private const float JumpLaunchVelocity = -5500.0f;
        private const float GravityAcceleration = 3000.0f;
        /// <summary>
        /// Clamps velocity.Y in both directions before DoJump runs. ActivateParachute sets it to
        /// 150 and DeactivateParachute restores 400.
        /// </summary>
        public float MaxFallSpeed = 400.0f;
        /// <summary>
        /// Used twice: as the exponent of the jump velocity curve in DoJump, and as the per-axis
        /// dead zone for stick directions in GetInput.
        /// </summary>
        private const float JumpControlPower = 0.05f;

        // The weapon of the player
        protected Weapon weapon;
        /// <summary>
        /// Updated every frame in Update and drawn in DrawWeapon. For the sniper type it is cast to
        /// LaserSight so its damage can be read.
        /// </summary>
        public Special special;

        /// <summary>
        /// Chooses the asset set and bound numbers in LoadContent, and picks the branches in
        /// Update, UpdateWeapon, the power-up methods and Draw.
        /// </summary>
        private PlayerType type;
        // Life related properties
        public float life;
        /// <summary>
        /// Healing in OnCollision is capped at this value. SetLife writes it together with life and
        /// the copy in GameInfo's player info.
        /// </summary>
        public float maxLife;
        /// <summary>
        /// Set by every damaging OnCollision branch. While it is set, Update tints the sprite red
        /// for the first 80 ms and clears the flag after 200 ms. Several branches skip their grunt
        /// sound, blood or vibration start when the flag is already set.
        /// </summary>
        protected bool hit;
        protected float timerHit;

        // The color of the player when he is hit
        protected Color color = Color.White;
        /// <summary>
        /// Pixels the geometry jumps along X when the facing side changes in CalculateDirections:
        /// 40 for the gunner, 35 for the defender, 10 for the medic, 30 for the sniper.
        /// </summary>
        private int offsetSide;

        /// <summary>
        /// The angle suffix names the aim sector, with N marking the negative angles. animAngle 0
        /// uses N45, 1 uses N22, 2 uses the plain clip, 3 uses 22, 4 uses 45, 5 uses 67 and 6 uses
        /// 90.
        /// </summary>
        protected Animation idleAnimation;
        protected Animation idleAnimation22;
        protected Animation idleAnimation45;
        protected Animation idleAnimation67;
        protected Animation idleAnimationN22;
        protected Animation idleAnimationN45;
        protected Animation idleAnimation90;
        protected Animation runAnimation;
        protected Animation runAnimation45;
        protected Animation runAnimationN45;
        protected Animation runAnimation22;
        protected Animation runAnimationN22;
        protected Animation runAnimation67;
        protected Animation runAnimation90;
        protected Animation jumpAnimation;
        protected Animation fallAnimation;
        protected Animation dieAnimation;
        protected Animation layAnimation;

        SpriteEffects flip;
        /// <summary>
        /// Its Origin feeds BoundingRectangle, and ApplyPhysics reads its FrameIndex to tell when
        /// the jump clip has reached its last frame.
        /// </summary>
        AnimationPlayer animationPlayer;

        Animation powerAnim;
        /// <summary>
        /// Plays the power-up overlay. Draw only renders it while isPlaying is true, and
        /// DeactivatePowerUp stops it.
        /// </summary>
        AnimationPlayer powerAnimPlayer;

        /// <summary>
        /// The previous frame's pad state, used to fire reload and special only on the press
        /// transition. It is written only at the end of GetInput, which does not run while the
        /// player is dead.
        /// </summary>
        GamePadState lastGamePadState;

        //Sides
        private int side = 1;
        /// <summary>
        /// side is +1 or -1. oldSide keeps last frame's value so CalculateDirections can detect a
        /// turn and apply offsetSide once.
        /// </summary>
        private int oldSide = 1;
        /// <summary>
        /// Index 0 to 6 of the aim sector chosen in CalculateDirections.
        /// </summary>
        private int animAngle = 0;

        // Movement related properties
        private float previousBottom;
        /// <summary>
        /// Measured in pixels per second: ApplyPhysics multiplies it by elapsed seconds before
        /// adding it to the position.
        /// </summary>
        private Vector2 velocity;
        /// <summary>
        /// Recomputed from scratch in every HandleCollisions pass, so it reflects only the most
        /// recent physics step.
        /// </summary>
        private bool isOnGround;

        private bool parachuteActive;
        /// <summary>
        /// Milliseconds spent continuously airborne on the subway level. It is reset on landing, on
        /// opening and on Kill.
        /// </summary>
        private float parachuteTimer;
        private Texture2D parachuteTex;

        // Directional properties
        private Vector2 firingDirection = Vector2.Zero;
        /// <summary>
        /// flashDirection is the snapped sector vector mirrored to the facing side.
        /// specialDirection ends each GetInput equal to firingDirection. ultraSpecialDirection is
        /// the raw aim with its X sign forced toward the current side.
        /// </summary>
        private Vector2 flashDirection = Vector2.Zero;
        private Vector2 specialDirection = Vector2.Zero;
        private Vector2 ultraSpecialDirection = Vector2.Zero;

        /// <summary>
        /// Quantized to -1, 0 or 1 by GetInput, and cleared at the end of every Update.
        /// </summary>
        private float movement;

        // Jumping related properties
        private bool isJumping;
        /// <summary>
        /// isJumping means the button is held in this frame. jump stays true from the first held
        /// frame until HandleCollisions lands the player or Kill clears it.
        /// </summary>
        public bool jump;
        private bool wasJumping;
        /// <summary>
        /// Seconds into the current ascent. Zero means no ascent is in progress.
        /// </summary>
        private float jumpTime;
        public bool isFalling;

        protected bool isCrouched;

        /// <summary>
        /// Holds the gunner's rate of fire while the power-up lowers it, so DeactivatePowerUp can
        /// restore the exact value.
        /// </summary>
        private int backUpRateOfFire;

        /// <summary>
        /// Milliseconds since the last pickup. Update ends the power-up when it passes 15000.
        /// </summary>
        protected float powerUpTimer;
        protected bool powerUpActive;

        // Booleans Player state
        private bool isAlive;

        Level map;
        // The location of the players bounding rectangle relative to its position
        private Rectangle localBoundsSide1;
        /// <summary>
        /// Side1 applies when facing +1 and SideN1 when facing -1. Only their X offsets differ (x
        /// versus x2), and BoundingRectangle always takes Y, width and height from
        /// localBoundsSide1.
        /// </summary>
        private Rectangle localBoundsSideN1;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        /// <summary>
        /// Converts the sprite-relative bounds into world pixels. The left edge comes from the
        /// rounded position minus the animation origin, plus the per-side X offset. For example, if
        /// position.X minus Origin.X rounds to 100, a gunner's left edge is 110 when facing +1 and
        /// 145 when facing -1.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left=0;
                if (side==1)
                    left = (int)Math.Round(geom.position.X - animationPlayer.Origin.X) + localBoundsSide1.X;
                else
                    left = (int)Math.Round(geom.position.X - animationPlayer.Origin.X) + localBoundsSideN1.X;
                int top = (int)Math.Round(geom.position.Y - animationPlayer.Origin.Y) + localBoundsSide1.Y;
                // The crouched box widens around the same left edge. For a gunner with left 110,
                // it starts at 110-32+10 = 88 and is 54 wide, with the same top and height as
                // standing.
                if (isCrouched)
                    return new Rectangle(left - localBoundsSide1.Width + 10, top, (localBoundsSide1.Width * 2)-10, localBoundsSide1.Height);
                return new Rectangle(left, top, localBoundsSide1.Width, localBoundsSide1.Height);
            }
        }
        public bool IsAlive
        {
            get { return isAlive; }
        }

        /// <summary>
        /// The order matters. id must be set before SetLife indexes playerInfo[id], and LoadContent
        /// must build geom and animationPlayer before Reset uses them.
        /// </summary>
        public Player(Level level, Vector2 position, PlayerType type, int id)
        {
            this.map = level;
            this.type = type;
            this.id = id;
            SetLife();
            LoadContent();
            Reset(position);
        }

        /// <summary>
        /// Base life is 120 plus 8 per lifePower point, so lifePower 5 gives 160. The result
        /// becomes both life and maxLife. Because Reset calls this again, every respawn restores
        /// full health.
        /// </summary>
        public void SetLife()
        {
            //Life servant à augmenter ou diminuer la vie du personnage
            //la vie de base est de 120 pts
            life = 120 + GameInfo.Instance.playerInfo[id].lifePower * 8;
            GameInfo.Instance.playerInfo[id].maxLife = life;
            maxLife = life;
        }
        public void LoadContent()
        {
            // Each case of the switch below loads one player type's full animation set, its
            // collision texture and parachute texture, and the numbers for the two local bound
            // rectangles.
            powerAnimPlayer = new AnimationPlayer();
            powerAnim = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/powerupfx"), 200, 50, true, 20, 10);

            animationPlayer = new AnimationPlayer();
            Texture2D texture = null;
            int width = 0, height = 0;
            int x = 0, x2 = 0, y = 0;

            // Created before the switch because every case calls CreateRectangleGeom on it.
            geom = new Geom();
            // Load animations.
            switch (type)
            {
                case PlayerType.GUNNER:
                    // The jump and fall clips reuse the run texture, so airborne frames look like
                    // running frames.
                    idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdle"), 1, 100, true, 1, 1);
                    idleAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdle22"), 1, 100, true, 1, 1);
                    idleAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdle45"), 1, 100, true, 1, 1);
                    idleAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdle67"), 1, 100, true, 1, 1);
                    idleAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdleN22"), 1, 100, true, 1, 1);
                    idleAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdleN45"), 1, 100, true, 1, 1);
                    idleAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerIdle90"), 1, 100, true, 1, 1);
                    runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun"), 16, 30, true, 8, 2);
                    runAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun22"), 16, 30, true, 8, 2);
                    runAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRunN22"), 16, 30, true, 8, 2);
                    runAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun45"), 16, 30, true, 8, 2);
                    runAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRunN45"), 16, 30, true, 8, 2);
                    runAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun67"), 16, 30, true, 8, 2);
                    runAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun90"), 16, 30, true, 8, 2);
                    jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun"), 16, 30, false, 8, 2);
                    fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerRun"), 16, 30, true, 8, 2);
                    layAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GunnerLay"), 1, 100, true, 1, 1);
                    dieAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/die"), 16, 40, false, 8, 2);
                    texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Gunner/GeomTex");
                    parachuteTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/parachute/bleu");
                    // x and x2 are the left offsets of the bounds when facing +1 and -1. y, width
                    // and height are shared by both rectangles.
                    offsetSide = 40;
                    width = 32;
                    x = 10;
                    x2 = 45;
                    y = 45;
                    height = 63;
                    geom.CreateRectangleGeom(texture, Vector2.Zero, new Vector2(-15, 20));
                    break;
                case PlayerType.DEFENDER:
                    idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdle"), 1, 100, true, 1, 1);
                    idleAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdle22"), 1, 100, true, 1, 1);
                    idleAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdle45"), 1, 100, true, 1, 1);
                    idleAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdle67"), 1, 100, true, 1, 1);
                    idleAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdleN22"), 1, 100, true, 1, 1);
                    idleAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdleN45"), 1, 100, true, 1, 1);
                    idleAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderIdle90"), 1, 100, true, 1, 1);
                    runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun"), 16, 30, true, 8, 2);
                    runAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun22"), 16, 30, true, 8, 2);
                    runAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRunN22"), 16, 30, true, 8, 2);
                    runAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun45"), 16, 30, true, 8, 2);
                    runAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRunN45"), 16, 30, true, 8, 2);
                    runAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun67"), 16, 30, true, 8, 2);
                    runAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun90"), 16, 30, true, 8, 2); 
                    jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun"), 16, 30, false, 8, 2);
                    fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderRun"), 16, 30, true, 8, 2);
                    layAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/DefenderLay"), 1, 100, true, 1, 1);
                    dieAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/die"), 16, 40, false, 8, 2);
                    texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Defender/GeomTex");
                    parachuteTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/parachute/beige");
                    offsetSide = 35;
                    width = 32;
                    x = 16;
                    x2 = 49;
                    y = 44;
                    height = 64;
                    geom.CreateRectangleGeom(texture, Vector2.Zero, new Vector2(-15, 20));
                    break;
                case PlayerType.MEDIC:
                    idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdle"), 1, 100, true, 1, 1);
                    idleAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdle22"), 1, 100, true, 1, 1);
                    idleAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdle45"), 1, 100, true, 1, 1);
                    idleAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdle67"), 1, 100, true, 1, 1);
                    idleAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdleN22"), 1, 100, true, 1, 1);
                    idleAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdleN45"), 1, 100, true, 1, 1);
                    idleAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicIdle90"), 1, 100, true, 1, 1);
                    runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun"), 16, 30, true, 8, 2);
                    runAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun22"), 16, 30, true, 8, 2);
                    runAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRunN22"), 16, 30, true, 8, 2);
                    runAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun45"), 16, 30, true, 8, 2);
                    runAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRunN45"), 16, 30, true, 8, 2);
                    runAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun67"), 16, 30, true, 8, 2);
                    runAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun90"), 16, 30, true, 8, 2); 
                    jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun"), 16, 30, false, 8, 2);
                    fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicRun"), 16, 30, true, 8, 2);
                    layAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/MedicLay"), 1, 100, true, 1, 1);
                    dieAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/die"), 16, 40, false, 8, 2);
                    texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Medic/GeomTex");
                    parachuteTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/parachute/blanc");
                    offsetSide = 10;
                    width = 35;
                    x = 14;
                    x2 = 24;
                    y = 32;
                    height = 72;
                    geom.CreateRectangleGeom(texture, Vector2.Zero, new Vector2(-10, 15));
                    break;
                case PlayerType.SNIPER:
                    idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdle"), 1, 100, true, 1, 1);
                    idleAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdle22"), 1, 100, true, 1, 1);
                    idleAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdle45"), 1, 100, true, 1, 1);
                    idleAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdle67"), 1, 100, true, 1, 1);
                    idleAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdleN22"), 1, 100, true, 1, 1);
                    idleAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdleN45"), 1, 100, true, 1, 1);
                    idleAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperIdle90"), 1, 100, true, 1, 1);
                    runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun"), 16, 30, true, 8, 2);
                    runAnimation22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun22"), 16, 30, true, 8, 2);
                    runAnimationN22 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRunN22"), 16, 30, true, 8, 2);
                    runAnimation45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun45"), 16, 30, true, 8, 2);
                    runAnimationN45 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRunN45"), 16, 30, true, 8, 2);
                    runAnimation67 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun67"), 16, 30, true, 8, 2);
                    runAnimation90 = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun90"), 16, 30, true, 8, 2); 
                    jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun"), 16, 30, false, 8, 2);
                    fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperRun"), 16, 30, true, 8, 2);
                    layAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/SniperLay"), 1, 100, true, 1, 1);
                    dieAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/die"), 16, 40, false, 8, 2);
                    texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/Sniper/GeomTex");
                    parachuteTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Player/parachute/vert");
                    offsetSide = 30;
                    width = 35;
                    x = 12;
                    x2 = 38;
                    y = 44;
                    height = 72;
                    geom.CreateRectangleGeom(texture, Vector2.Zero, new Vector2(-15, 20));
                    break;
            }
            // Both rectangles are built after the switch from the per-type numbers.
            localBoundsSide1 = new Rectangle(x, y, width, height);
            localBoundsSideN1 = new Rectangle(x2, y, width, height);
            // Points the geometry back at this player, in the same way OnCollision here reads
            // geom2.tag to reach a Bullet, MiniSpider or Spawner.
            geom.tag = this;
            // The player team together with the category lets shots and collisions tell players from
            // enemies.
            geom.team = Team.Player;
            // The categories listed next are the ones OnCollision branches on. Enemy bullets,
            // healing bullets and power-ups are told apart by their GeomName instead.
            geom.collisionCategory = Category.Player;
            geom.CollidesWith.Add(Category.Pic);
            geom.CollidesWith.Add(Category.PowerUp);
            geom.CollidesWith.Add(Category.Enemy);
            geom.CollidesWith.Add(Category.Crusher);
            geom.CollidesWith.Add(Category.FlameThrower);
            geom.name = GeomName.Player;
            // All contact handling for this player goes through OnCollision.
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            // The geometry is switched off again by Kill and back on by Reset.
            geom.Active = true;
            //on suppose que les 4 joueurs sont bien chargés sur les levels pour la suite
            GameInfo.Instance.playerInfo[id].initialized = true;
        }
        // <param name="position">The position to come to life at.</param>
        public virtual void Reset(Vector2 position)
        {
            // Only life, position, geometry activity, velocity, the alive flag and the animation
            // are restored. isCrouched, powerUpActive, hit and the jump fields keep whatever
            // values they had.
            SetLife();
            geom.position = position;
            geom.Active = true;
            velocity = Vector2.Zero;
            isAlive = true;
            animationPlayer.PlayAnimation(idleAnimation);
        }

        /// <summary>
        /// Each call runs these steps in order: input or weapon stop, physics, power-up timing,
        /// weapon and special updates, animation choice, hit flash, death check and parachute. It
        /// ends by clearing the per-frame input.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // While the final screen is shown, nothing moves, fires or animates.
            if (GameInfo.Instance.showFinalScreen)
                return;
            if (active && geom != null )
                geom.Update(gameTime);
            // A dead player reads no input. StopWeapon runs every dead frame so a trigger held at
            // death does not keep firing.
            if(isAlive)
                GetInput();
            else
                StopWeapon();
            // Physics runs even while dead, so the body keeps falling and colliding with tiles.
            ApplyPhysics(gameTime);
            if (powerUpActive)
            {
                // Accumulated in milliseconds. 15000 gives a 15-second power-up, refreshed by each
                // new pickup.
                powerUpTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (powerUpTimer > 15000)
                {
                    DeactivatePowerUp();
                }
            }
            // Off the ground, and outside the subway level, aiming is forced straight along the
            // facing side. This overwrites the directions GetInput computed this frame.
            if (!IsOnGround && GameInfo.Instance.level!=(int)Levels.SUBWAY)
            {
                specialDirection = new Vector2(side,0);
                firingDirection = specialDirection;
                flashDirection = firingDirection;
            }
            // The sniper with an active special feeds the rifle ultraSpecialDirection plus the
            // LaserSight damage. When crouched, the muzzle point moves 20 px forward along the
            // facing side and 20 px down.
            if (type == PlayerType.SNIPER && special.Active)
            {
                if(isCrouched)
                    ((SniperRifle)weapon).UpdateWithSpecial(gameTime, new Vector2(geom.position.X + 20*side, geom.position.Y + 20), ultraSpecialDirection, ultraSpecialDirection,((LaserSight)special).damage,side);
                else
                    ((SniperRifle)weapon).UpdateWithSpecial(gameTime, geom.position, ultraSpecialDirection, ultraSpecialDirection, ((LaserSight)special).damage, side);
            }
            else if (type == PlayerType.SNIPER && powerUpActive)
            {
                if (isCrouched)
                {
                    
                    ((SniperRifle)weapon).UpdateWithPowerUp(gameTime,new Vector2(geom.position.X + 20 * side, geom.position.Y + 20), ultraSpecialDirection, ultraSpecialDirection, ((LaserSight)special).damage, side);      
                
                }
                else
                    ((SniperRifle)weapon).UpdateWithPowerUp(gameTime, geom.position, ultraSpecialDirection, flashDirection,((LaserSight)special).damage, side);
            }
            else if (type == PlayerType.MEDIC)
            {        
                        // The medic's weapon is driven through UpdateBothWeapons, which is empty here
                        // and meant to be overridden.
                        UpdateBothWeapons(gameTime, geom.position, firingDirection, ultraSpecialDirection, flashDirection, side);
            }
            
            else
                UpdateWeapon(gameTime, geom.position, firingDirection, side);

            // This must use the same muzzle point as the rifle above, so the special and the shots
            // line up. Every other case passes firingDirection.
            if (type == PlayerType.SNIPER && special.Active)
            {
                if (isCrouched)
                    special.Update(gameTime, new Vector2(geom.position.X + 20 * side, geom.position.Y + 20), side, ultraSpecialDirection);
                else
                    special.Update(gameTime, geom.position, side, ultraSpecialDirection);
            }
            else
                special.Update(gameTime, geom.position, side, firingDirection);

            // A grounded player with |velocity.X| above 0.02 plays the run clip for the current
            // aim sector, otherwise the idle clip. While crouched, the idle switch is skipped so
            // the lay clip set by Crouch stays.
            if (IsAlive && IsOnGround)
            {
                if (Math.Abs(velocity.X) - 0.02f > 0)
                {
                    switch (animAngle)
                    {
                        case 0: animationPlayer.PlayAnimation(runAnimationN45); break;
                        case 1: animationPlayer.PlayAnimation(runAnimationN22); break;
                        case 2: animationPlayer.PlayAnimation(runAnimation); break;
                        case 3: animationPlayer.PlayAnimation(runAnimation22); break;
                        case 4: animationPlayer.PlayAnimation(runAnimation45); break;
                        case 5: animationPlayer.PlayAnimation(runAnimation67); break;
                        case 6: animationPlayer.PlayAnimation(runAnimation90); break;
                    }
                }
                else
                {
                    if (!isCrouched)
                    {
                        switch (animAngle)
                        {
                            case 0: animationPlayer.PlayAnimation(idleAnimationN45); break;
                            case 1: animationPlayer.PlayAnimation(idleAnimationN22); break;
                            case 2: animationPlayer.PlayAnimation(idleAnimation); break;
                            case 3: animationPlayer.PlayAnimation(idleAnimation22); break;
                            case 4: animationPlayer.PlayAnimation(idleAnimation45); break;
                            case 5: animationPlayer.PlayAnimation(idleAnimation67); break;
                            case 6: animationPlayer.PlayAnimation(idleAnimation90); break;
                        }
                    }
                }
            }
            else
            {
                // Airborne players on the subway level show the aimed idle frames while jumping or
                // falling. On other levels, the jump or fall clip set by DoJump or ApplyPhysics
                // stays.
                if (isAlive && GameInfo.Instance.level == (int)Levels.SUBWAY) //subway
                {
                    if ((jump || isFalling))
                    {
                        switch (animAngle)
                        {
                            case 0: animationPlayer.PlayAnimation(idleAnimationN45); break;
                            case 1: animationPlayer.PlayAnimation(idleAnimationN22); break;
                            case 2: animationPlayer.PlayAnimation(idleAnimation); break;
                            case 3: animationPlayer.PlayAnimation(idleAnimation22); break;
                            case 4: animationPlayer.PlayAnimation(idleAnimation45); break;
                            case 5: animationPlayer.PlayAnimation(idleAnimation67); break;
                            case 6: animationPlayer.PlayAnimation(idleAnimation90); break;
                        }
                    }
                }
            }
            // Both animation players advance after the clip choice, so a newly chosen clip starts
            // in the same frame.
            animationPlayer.Update(gameTime);
            powerAnimPlayer.Update(gameTime);
            // At 60 fps the red tint lasts about 5 frames (80 ms), and the flag clears after about
            // 12 frames (200 ms). When no hit is pending, the pad's vibration is zeroed every
            // frame, so OnCollision's full rumble lasts only as long as the hit flag.
            if (hit)
            {
                this.color = Color.Red;
                timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerHit > 80)
                    this.color = Color.White;
                if (timerHit > 200)
                {
                    timerHit = 0;
                    hit = false;
                }
            }
            else
                GamePad.SetVibration(GameInfo.Instance.playingPlayers[id].Value, 0.0f, 0.0f);

            // The isAlive guard makes this path call Kill once per death. Vibration is stopped
            // here because the hit branch above may have just restarted it.
            if (isAlive && life <= 0)
            {
                Kill();
                GamePad.SetVibration(GameInfo.Instance.playingPlayers[id].Value, 0.0f, 0.0f);
            }

            if (GameInfo.Instance.level == (int)Levels.SUBWAY)
            {
                // Only on the subway level. After more than 1000 ms airborne without landing the
                // parachute opens, and it stays open until the next landing.
                if (!IsOnGround && !parachuteActive)
                {
                    parachuteTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (parachuteTimer > 1000)
                        ActivateParachute();
                }
                else if (IsOnGround)
                {
                    // Also clears the time of a hop that landed before the parachute opened.
                    DeactivateParachute();
                }
            }

            // Clear states
            movement = 0f;
            // These are per-frame inputs. Clearing them means a dead player, for whom GetInput no
            // longer runs, gets no horizontal push and DoJump sees no held button.
            isJumping = false;
        }

        /// <summary>
        /// While crouched, the muzzle point is offset by type: 18 px forward and 32 down for the
        /// gunner and defender, 23 down for the sniper. The medic's crouched weapon is not updated.
        /// For a gunner at (200,300) facing -1, the muzzle is (182,332).
        /// </summary>
        public virtual void UpdateWeapon(GameTime gameTime, Vector2 position, Vector2 firingDirection, int side)
        {
            if (isCrouched)
            {
                switch (type)
                {
                    case PlayerType.MEDIC: break;
                    case PlayerType.GUNNER: 
                    case PlayerType.DEFENDER:
                        weapon.Update(gameTime, new Vector2(position.X + 18 * side, position.Y + 32), firingDirection, firingDirection, side);
                        break;
                    case PlayerType.SNIPER:
                        weapon.Update(gameTime, new Vector2(position.X + 18 * side, position.Y + 23), firingDirection, firingDirection, side);
                         break;

                }
            }
                
            else
            {
                // Standing on the ground, shots use the raw aim and the muzzle flash uses the
                // snapped sector vector. During a jump, both use firingDirection.
                if (!jump)
                    weapon.Update(gameTime, position, firingDirection, flashDirection, side);
                else
                    weapon.Update(gameTime, position, firingDirection, firingDirection, side);
            }
        }

        public virtual void UpdateBothWeapons(GameTime gameTime, Vector2 position, Vector2 firingDirection, Vector2 specialDirection, Vector2 flashDirection, int side)
        { }

        /// <summary>
        /// Get the actions of the player
        /// </summary>
        public virtual void GetInput()
        {
            // The player id is cast straight to PlayerIndex, so player 0 reads pad one.
            GamePadState currentState = GamePad.GetState((PlayerIndex)id);
            movement = currentState.ThumbSticks.Left.X;

            // Stick X is reduced to three states with a 0.2 dead zone. For example, -0.35 gives
            // -1, 0.1 gives 0 and 0.9 gives 1.
            if (movement < -0.2f)
                movement = -1;
            else if (movement > 0.2f)
                movement = 1;
            else
                movement = 0;
            // Check if the player wants to crouch.
            if (currentState.ThumbSticks.Left.Y < -0.4f || currentState.IsButtonDown(Buttons.DPadDown))
            {
                // Down on the left stick (Y below -0.4) or on the D-pad crouches only when there
                // is no horizontal input. Pushing down while moving stands the player up.
                if (movement==0)
                    Crouch();
                else
                    Stand();
            }
            else
            {
                Stand();
            }

            // Jump is level-triggered: the button only has to be held. DoJump uses wasJumping to
            // stop a held button from starting a second jump.
            isJumping = currentState.IsButtonDown(Buttons.A);
            if (!isJumping)
                isJumping=currentState.IsButtonDown(Buttons.LeftShoulder);

            // The two conditions are exact complements, so each frame calls exactly one of
            // FireWeapon and StopWeapon.
            if (currentState.IsButtonDown(Buttons.X) || currentState.IsButtonDown(Buttons.RightTrigger))
            {
                FireWeapon();
            }
            else if (currentState.IsButtonUp(Buttons.X) && currentState.IsButtonUp(Buttons.RightTrigger))
            {
                StopWeapon();
            }

            // Reload fires only on the frame Y or the right shoulder goes from up to down, and is
            // skipped while a reload is already running.
            if ((currentState.IsButtonDown(Buttons.Y) && lastGamePadState.IsButtonUp(Buttons.Y)) ||
                (currentState.IsButtonDown(Buttons.RightShoulder) && lastGamePadState.IsButtonUp(Buttons.RightShoulder)))
            {
                if (!weapon.isReloading)
                {
                    weapon.Reload();
                }
            }

            // The special is edge-triggered like reload and is ignored while the game is paused.
            if ((currentState.IsButtonDown(Buttons.B) && lastGamePadState.IsButtonUp(Buttons.B)) ||
                (currentState.IsButtonDown(Buttons.LeftTrigger) && lastGamePadState.IsButtonUp(Buttons.LeftTrigger)))
            {
                if (!GameInfo.Instance.pause)
                    ActivateSpecial();
            }

            // The right stick aims when it is off centre, otherwise the left stick aims.
            specialDirection = currentState.ThumbSticks.Right;
            firingDirection = currentState.ThumbSticks.Left;

            if (specialDirection != Vector2.Zero)
                firingDirection = specialDirection;

            // Any vector whose X and Y are both under 0.05 in magnitude is treated as no aim. For
            // example, (0.03,-0.04) becomes zero.
            if (Math.Abs(firingDirection.X) < JumpControlPower && Math.Abs(firingDirection.Y) < JumpControlPower)
                this.firingDirection = Vector2.Zero;
            if (Math.Abs(specialDirection.X) < JumpControlPower && Math.Abs(specialDirection.Y) < JumpControlPower)
                this.specialDirection = Vector2.Zero;

            // If only one of the two directions survived the dead zone, the other copies it, so
            // they are both zero or both set.
            if (firingDirection != Vector2.Zero && specialDirection == Vector2.Zero)
                specialDirection = firingDirection;
            else if (specialDirection != Vector2.Zero && firingDirection == Vector2.Zero)
                firingDirection = specialDirection;

            // X is mirrored toward the side from the previous frame, because CalculateDirections
            // updates side only afterwards. With side 1, an aim of (-0.6,0.8) becomes (0.6,0.8).
            ultraSpecialDirection = firingDirection;

            if (ultraSpecialDirection.X < 0 && side > 0)
                ultraSpecialDirection.X *= -1;
            else if (ultraSpecialDirection.X > 0 && side < 0)
                ultraSpecialDirection.X *= -1;

            if (isCrouched)
                ultraSpecialDirection = new Vector2(side,0);

            // Must run before lastGamePadState is overwritten, although it uses only the fields
            // set above and the velocity from the last ApplyPhysics.
            CalculateDirections();
            lastGamePadState = currentState;
        }

        /// <summary>
        /// Calculate the directions of the player
        /// </summary>
        private void CalculateDirections()
        {
            // Horizontal velocity decides facing first, and the aim's X is used only when velocity
            // is exactly zero. A purely vertical velocity leaves side unchanged.
            if (velocity != Vector2.Zero)
            {
                if (Velocity.X > 0)
                    side = 1;
                else if (Velocity.X < 0)
                    side = -1;
            }
            else if (firingDirection.X != 0)
            {
                if (firingDirection.X > 0)
                    side = 1;
                else
                    side = -1;
            }

            // On a turn, the geometry jumps offsetSide pixels toward the new side. A gunner
            // turning to -1 moves 40 px left.
            if (oldSide != side)
            {
                if (side == 1)
                    geom.position.X += offsetSide;
                else
                    geom.position.X -= offsetSide;
            }
            // The second test keeps geom.offset.X at zero or below when facing +1, and at zero or
            // above when facing -1.
            oldSide = side;

            // Calculate the side
            if (geom.offset.X < 0 && side == -1 || geom.offset.X > 0 && side == 1)
                geom.offset.X *= -1;

            // Calculate the angle
            float angle = SignedAngle(new Vector2(1, 0), firingDirection);
            // Converts radians to degrees. Angles beyond ±90 are then mirrored across the vertical
            // axis. For example, 150° becomes -(150-180) = 30°, and -120° becomes -(-120+180) =
            // -60°, so only the range -90° to 90° reaches the sector tests. A zero aim gives
            // Atan2(0,0) = 0 and falls in sector 2.
            angle *= (57.2957763671875f);
            if (angle > 90)
            {
                angle -= 180;
                angle *= (-1);
            }
            else if (angle < -90)
            {
                angle += 180;
                angle *= (-1);
            }

            // flashDirection starts as the raw aim and is then replaced by a sector vector. Only
            // sector 0 also snaps firingDirection. In every other sector, shots keep the raw stick
            // vector.
            flashDirection = firingDirection;
            // Sectors are 22.5° wide and centred on direction0 to direction6. Edges appear in two
            // tests, but the first match wins, so exactly 11.25° lands in sector 1. For example,
            // 40° selects direction4 and animAngle 4.
            if (angle >= -90 && angle <= -33.75f)
            {
                firingDirection = direction0;
                flashDirection = direction0;
                animAngle = 0;
            }
            else if (angle >= -33.75f && angle <= -11.25f)
            {
                flashDirection = direction1;
                animAngle = 1;
            }
            else if (angle >= -11.25f && angle <= 11.25f)
            {
                flashDirection = direction2;
                animAngle = 2;
            }
            else if (angle >= 11.25f && angle <= 33.75f)
            {
                flashDirection = direction3;
                animAngle = 3;
            }
            else if (angle >= 33.75f && angle <= 56.25f)
            {
                flashDirection = direction4;
                animAngle = 4;
            }
            else if (angle >= 56.25f && angle <= 78.75f)
            {
                flashDirection = direction5;
                animAngle = 5;
            }
            else if (angle >= 78.75f)
            {
                flashDirection = direction6;
                animAngle = 6;
            }

            // All sector vectors have X of zero or more, so this makes firing.X non-negative
            // before both vectors are mirrored by side. For example, an aim of (-0.5,0.5) with
            // zero velocity sets side -1, folds 135° to 45°, and ends with firing (-0.5,0.5) and
            // flash (-0.707,0.707).
            if (flashDirection.X < 0 && firingDirection.X > 0)
                firingDirection.X *= -1;
            else if (flashDirection.X > 0 && firingDirection.X < 0)
                firingDirection.X *= -1;

            firingDirection.X *= side;
            flashDirection.X *= side;

            // Crouched fire is always horizontal along the facing side, whatever the stick says.
            if (isCrouched)
                firingDirection = new Vector2(side, 0);

            specialDirection = firingDirection;
        }



        //The player fire with his weapon
        public virtual void FireWeapon()
        {
            weapon.Fire();
        }
        public virtual void StopWeapon()
        {
            weapon.StopFire();
        }

        //the player activate his special
        public virtual void ActivateSpecial()
        {
            special.Activate();
        }


        /// <summary>
        /// Pouvoir de la courbe angulaire
        /// </summary>
        /// <param name="value">Angle de la visée</param>
        /// <returns></returns>
        private float PowerCurveAngle(float value)
        {
            return (float)Math.Pow(Math.Abs(value), 2.5) * Math.Sign(value);
        }

        /// <summary>
        /// Apply the physics on the player
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            // Positions are in pixels and velocities in pixels per second, so each velocity term
            // is scaled by the frame's elapsed seconds.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Saved so that, after collision resolution, an axis that did not move can have its
            // velocity zeroed.
            Vector2 previousPosition = geom.position;

            // Base velocity is a combination of horizontal movement control and
            if (jump)
                velocity.X += movement * JumpMoveAcceleration * elapsed;
            else
                velocity.X += movement * MoveAcceleration * elapsed;

            // Gravity adds 3000 px/s² before the clamp. At 60 fps that is 50 px/s per frame, so a
            // fall from rest reaches 400 px/s in 8 frames. With the parachute open the cap is 150.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);
            // DoJump may replace the gravity result with the jump curve during the ascent.
            velocity.Y = DoJump(velocity.Y, gameTime);

            // Apply pseudo-drag horizontally.
            if (this.IsOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;

            // Prevent the player from running faster than his top speed.            
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            // Apply velocity.
            geom.position += velocity * elapsed;
            // Positions snap to whole pixels. If collision resolution then puts an axis back
            // exactly where it started, the equality tests below detect it.
            geom.position = new Vector2((float)Math.Round(geom.position.X), (float)Math.Round(geom.position.Y));
            // Collision resolution may move the position and set isOnGround, jump and isFalling,
            // which the checks below depend on.
            HandleCollisions();
            // A blocked horizontal step, such as one pushed back by a wall, loses all its X
            // velocity, so speed does not build up against walls.
            if (geom.position.X == previousPosition.X)
                velocity.X = 0;

            // Standing on ground keeps Y unchanged: gravity pushes in and the collision pushes
            // back, so velocity.Y resets each frame. A drop of more than 5 px without a jump,
            // while alive and standing, counts as walking off a ledge. At 400 px/s and 60 fps the
            // step is about 6.7 px.
            if (geom.position.Y == previousPosition.Y)
                velocity.Y = 0;
            else if (!jump && Math.Abs(geom.position.Y - previousPosition.Y) > 5 && isAlive && !isCrouched)
            {
                this.isOnGround = false;
                animationPlayer.PlayAnimation(fallAnimation);
                isFalling = true;
            }


            // FrameCount - 1 is the last frame index. Once the jump clip reaches it, the player
            // switches to the fall clip and is marked as falling.
            if (jump && animationPlayer.FrameIndex == animationPlayer.Animation.FrameCount - 1 && isAlive)
            {
                animationPlayer.PlayAnimation(fallAnimation);
                isFalling = true;
            }

        }

        /// <summary>
        /// Detects and resolves all collisions between the player and his neighboring
        /// tiles.
        /// </summary>
        private void HandleCollisions()
        {
            // Only tiles under the current bounds are tested. With a tile width of 40, bounds from
            // 100 to 132 give tiles 2 to 3. A right edge exactly on 120 gives Ceiling(3)-1 = 2, so
            // a tile that is merely touched is not tested.
            Rectangle bounds = BoundingRectangle;
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;

            // Reset flag to search for ground collision.
            this.isOnGround = false;

            // For each potentially colliding tile,
            for (int y = topTile; y <= bottomTile; ++y)
            {
                // Rows are walked from top to bottom and columns from left to right. Each
                // correction recomputes bounds, so later tiles see the moved player.
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    TileCollision collision = map.GetCollision(x, y);
                    // Only Platform and Impassable tiles are pushed out of. Respawn points and
                    // Deadly tiles are handled by the branches below without moving the player.
                    if (collision == TileCollision.Platform || collision == TileCollision.Impassable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = map.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        // A zero depth means the tile overlaps nothing after an earlier correction
                        // moved the player.
                        if (depth != Vector2.Zero)
                        {
                            // The push goes along the axis of least overlap, and platforms always
                            // take the vertical branch. A depth of (-3,12) resolves in X, while
                            // (10,-4) resolves in Y.
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);


                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX || collision == TileCollision.Platform)
                            {
                                // Ignore platforms, unless we are on the ground.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    // Landing needs the previous frame's bottom at or above the
                                    // tile top. Only a downward entry counts as ground, which also
                                    // ends the jump and the fall.
                                    this.isOnGround = true;
                                    this.isFalling = false;
                                    this.jump = false;
                                }
                                else if (collision == TileCollision.Impassable)
                                {
                                    // A vertical hit on solid ground from below sets jumpTime to
                                    // the limit. DoJump's next step then adds elapsed time, passes
                                    // 0.51, resets to zero and ends the ascent.
                                    jumpTime = MaxJumpTime;
                                }

                                // Resolve the collision along the Y axis.
                                if (collision == TileCollision.Impassable || IsOnGround)
                                {
                                    // Solid tiles always push back vertically, but a platform
                                    // pushes only after a landing. That lets the player rise up
                                    // through a platform from below.
                                    geom.position = new Vector2(geom.position.X, geom.position.Y + depth.Y);

                                    // Perform further collisions with the new bounds.
                                    bounds = BoundingRectangle;
                                }
                            }
                            else if (collision == TileCollision.Impassable) // Ignore platforms.
                            {
                                // Resolve the collision along the X axis.
                                geom.position = new Vector2(geom.position.X + depth.X, geom.position.Y);

                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                    else if (collision == TileCollision.RespawnPoint && !map.IsRespawnUsed(x, y))
                    {
                        // Each respawn tile fires once. The first player to touch it marks it used
                        // and brings dead players back at that player's position.
                        map.SetRespawnUsed(x, y);
                        // reset dead players
                        map.ResetDeadPlayers(this.geom.position);
                    }
                    else if (collision == TileCollision.Deadly)
                    {
                        // A Deadly tile calls Kill directly, without waiting for Update's life
                        // check.
                        Kill();
                    }
                }
            }

            // Save the new bounds bottom.
            previousBottom = bounds.Bottom;
        }












        /// <summary>
        /// Sauter
        /// </summary>
        /// <param name="velocityY">Nouvelle Velocité Y</param>
        /// <param name="gameTime">Temps du jeu</param>
        /// <returns>Velocité Y après les modifications de saut</returns>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // Holding the button sets jump even when no jump can start. That switches ApplyPhysics
            // to the lower air acceleration and UpdateWeapon to firingDirection.
            if (isJumping)
            {
                jump = true;
                // Begin or continue a jump.
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    // A jump starts only on a fresh press while grounded, and continues while
                    // jumpTime is positive. IsOnGround here is the value from the previous
                    // HandleCollisions pass.
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    animationPlayer.PlayAnimation(jumpAnimation);
                }

                // During the ascent, velocity is -5500 × (1 - (t/0.51)^0.05). At t = 0.0167 s that
                // is about -864 px/s, at t = 0.255 about -187, and at t = 0.51 it is 0. Once t
                // passes 0.51 the ascent ends and gravity takes over.
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // If we are in the ascent of the jump, apply a series of jump velocities that
                    // become smaller over time. This gives the jump a smooth, gradual velocity change.
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump.
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Reset the jump time.
                jumpTime = 0.0f;
            }
            // Saving the button state makes a held button unable to relaunch after landing,
            // because the start test needs it to have been up in the previous frame.
            wasJumping = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Calculate the angle in rad between two vectors
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public float SignedAngle(Vector2 v1, Vector2 v2)
        {
            // det is the 2D cross product and the dot product gives the cosine term, so Atan2
            // returns the signed angle from v1 to v2 in (-π, π]. With v1 = (1,0) and v2 = (0,1),
            // det is 1 and dot is 0, giving π/2.
            float det = (v1.X * v2.Y) - (v1.Y * v2.X); //determinant
            return (float)Math.Atan2(det, Vector2.Dot(v1, v2));
        }

        public void ActivateParachute()
        {
            // Only a living player opens the parachute. It cuts the fall cap to 150 and the
            // horizontal cap to 90, and restarts the airborne timer.
            if (isAlive )
            {
                parachuteActive = true;
                parachuteTimer = 0;
                MaxFallSpeed = 150;
                MaxMoveSpeed = 90;
            }
        }
        public void DeactivateParachute()
        {
            // Restores the fall and move caps as the literals 400 and 350. Kill calls this too, so
            // a dead player never keeps the parachute limits.
            parachuteActive = false;
            parachuteTimer = 0;
            MaxFallSpeed = 400;
            MaxMoveSpeed = 350;
        }

        /// <summary>
        /// Crouch
        /// </summary>
        private void Crouch()
        {
            // Crouching is refused while airborne or already crouched, so the scale below is never
            // applied twice.
            if (isCrouched || jump || isFalling)
                return;
            // The geometry is scaled by 3 in X and 1/3 in Y and its offset moved 19 down. Stand
            // applies the exact inverse, and the isCrouched guards keep the two paired.
            geom.Scale(3, 1 / 3f);

            geom.offset += new Vector2(0, 19);

            isCrouched = true;
            animationPlayer.PlayAnimation(layAnimation);
            // Crouching stops horizontal motion at once, and movement is also zero because
            // GetInput crouches only without horizontal input.
            velocity.X = 0;
        }

        /// <summary>
        /// Stand up
        /// </summary>
        private void Stand()
        {
            // Standing while not crouched does nothing, so GetInput can call it every frame.
            if (!isCrouched)
                return;
            isCrouched = false;
            // Undoes Crouch's 3 × 1/3 scale and 19-pixel offset.
            geom.Scale(1 / 3f, 3);

            geom.offset += new Vector2(0, -19);

            animationPlayer.PlayAnimation(idleAnimation);
        }

        /// <summary>
        /// Kill the player
        /// </summary>
        public void Kill()
        {
            // Closing the parachute first restores the normal speed caps before the body falls.
            DeactivateParachute();
            life = 0;
            isAlive = false;
            isJumping = false;
            jump = false;
            animationPlayer.PlayAnimation(dieAnimation);
            // Deactivates the player's geometry. Reset turns it back on at respawn.
            geom.Active = false;
            isFalling = false;
            // The player's points are set back to the lastPoints value kept in GameInfo.
            GameInfo.Instance.playerInfo[id].points = GameInfo.Instance.playerInfo[id].lastPoints;
        }

        public virtual void ActivatePowerUp()
        {
            // The sound plays and the timer resets on every pickup, so a second pickup only
            // refreshes the 15 seconds. The effects below are applied once until
            // DeactivatePowerUp.
            SoundManagerInGame.Instance.PlaySound(SoundInGame.PowerUpIn);
            powerUpTimer = 0;
            if (powerUpActive)
                return;
            powerUpActive = true;
            if (type == PlayerType.DEFENDER)
                weapon.ActivatePowerUp();
            else if (type == PlayerType.GUNNER)
            {
                // The gunner's rate of fire is saved and then lowered by 80. The defender and
                // medic delegate to their weapon, and the sniper gets weapon.timerShooting set to
                // 501.
                backUpRateOfFire = weapon.rateOfFire;
                weapon.rateOfFire -= 80;
            }
            else if (type == PlayerType.MEDIC)
                weapon.ActivatePowerUp();
            else if(type==PlayerType.SNIPER)
                weapon.timerShooting = 501;
            // Starts the overlay that Draw renders with additive blending.
            powerAnimPlayer.PlayAnimation(powerAnim);
        }
        public virtual void DeactivatePowerUp()
        {
            // Clears the timer and flag, then undoes each type's change. The gunner gets the saved
            // rate back, and the defender and medic call back into their weapon.
            powerUpTimer = 0;
            powerUpActive = false;
            SoundManagerInGame.Instance.PlaySound(SoundInGame.PowerUpOut);
            if (type == PlayerType.DEFENDER)
                weapon.DeactivatePowerUp();
            else if (type == PlayerType.GUNNER)
            {
                weapon.rateOfFire = backUpRateOfFire;
            }
            else if (type == PlayerType.MEDIC)
                weapon.DeactivatePowerUp();        

            powerAnimPlayer.StopAnimation();
        }

        public override void Draw(GameTime gameTime)
        {
            // The sprite is mirrored when facing -1. The same flip is used for the power-up
            // overlay.
            if (side == 1)
                flip = SpriteEffects.None;
            else
               flip = SpriteEffects.FlipHorizontally;

            // The camera matrix is built once and passed to both sprite batches below.
            Matrix m = Camera.Instance.CreateTransfoMatrix(1, 1);

            // In Immediate mode the parachute is drawn before the character, so the character
            // appears over it.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, m);
            if (parachuteActive)
            {
                // The parachute sits 70 px above the position, shifted against the facing side by
                // a per-type amount: 20 for the gunner, 6 for the medic, 18 for the defender and
                // 15 for the sniper.
                if (type == PlayerType.GUNNER)
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(parachuteTex, new Vector2(geom.position.X - 20 * side, geom.position.Y - 70), null, Color.White, 0, new Vector2(parachuteTex.Width / 2, parachuteTex.Height / 2), 1, SpriteEffects.None, 0);
                if (type == PlayerType.MEDIC)
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(parachuteTex, new Vector2(geom.position.X - 6 * side, geom.position.Y - 70), null, Color.White, 0, new Vector2(parachuteTex.Width / 2, parachuteTex.Height / 2), 1, SpriteEffects.None, 0);
                if (type == PlayerType.DEFENDER)
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(parachuteTex, new Vector2(geom.position.X - 18 * side, geom.position.Y - 70), null, Color.White, 0, new Vector2(parachuteTex.Width / 2, parachuteTex.Height / 2), 1, SpriteEffects.None, 0);
                if (type == PlayerType.SNIPER)
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(parachuteTex, new Vector2(geom.position.X - 15 * side, geom.position.Y - 70), null, Color.White, 0, new Vector2(parachuteTex.Width / 2, parachuteTex.Height / 2), 1, SpriteEffects.None, 0);
            }
            animationPlayer.Draw(geom.position, color, 0, 1, flip);
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            // The power-up overlay gets its own additive batch, shifted 14 px against the facing
            // side.
            if (powerAnimPlayer.isPlaying)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null,null, null, m);
                powerAnimPlayer.Draw(new Vector2(geom.position.X-14*side, geom.position.Y), Color.White, 0, 1, flip);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
        public virtual void DrawWeapon(GameTime gameTime)
        {
            // Not called from Draw, so the caller draws the weapon and special as a separate step.
            weapon.Draw(gameTime);
            special.Draw(gameTime);
        }

        //Hit!
        private void OnCollision(Geom geom1, Geom geom2)
        {                
            // Enemy contact drains 0.4 life per collision event, or 0.25 from a MiniSpider or
            // Spawner. A 120-life player lasts 300 events against an ordinary enemy. The grunt and
            // blood play only when the contact starts a new hit.
            if (geom2.collisionCategory == Category.Enemy)
            {
                if(!hit)
                {
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.PlayerGrunt);
                    ParticleManager.Instance.bloodEmitter.Reset(geom1.position, Vector2.Zero);
                    ParticleManager.Instance.bloodEmitter.Start();
                }
                if (geom2.tag is MiniSpider || geom2.tag is Spawner)
                    life -= 0.25f;
                else
                    life -= 0.4f;

                GamePad.SetVibration(GameInfo.Instance.playingPlayers[id].Value, 1f, 1f);
                hit = true;
            }
            else if (geom2.name == GeomName.EnemyBullet)
            {
                ParticleManager.Instance.bloodEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.bloodEmitter.Start();
                // Each enemy bullet subtracts its full damage and always plays the sounds and
                // blood, even during a hit already in progress.
                life -= ((Bullet)geom2.tag).damage;
                hit = true;
                SoundManagerInGame.Instance.PlaySound(SoundInGame.PlayerGrunt);
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactFlesh);
                GamePad.SetVibration(GameInfo.Instance.playingPlayers[id].Value, 1f, 1f);
            }
            else if(geom2.name == GeomName.HealingGunBullet)
            {
                // Healing adds the bullet's damage, is capped at maxLife, and sets no hit flag.
                life += ((Bullet)geom2.tag).damage;
                if (life > maxLife)
                    life = maxLife;
            }
            else if (geom2.collisionCategory == Category.Crusher || geom2.collisionCategory == Category.Pic)
            {
                // Crushers and pics subtract 1 per collision event, so 120 life lasts 120 events.
                // Sound and vibration start only when the flag is clear.
                if (!hit)
                {
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.PlayerGrunt);
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactFlesh);
                    GamePad.SetVibration(GameInfo.Instance.playingPlayers[id].Value, 1f, 1f);
                }
                // Crusher and pic contact takes 1 life per collision event.
                life--;
                hit = true;
            }
            else if (geom2.collisionCategory == Category.FlameThrower)
            {
                if (!hit)
                    {
                        SoundManagerInGame.Instance.PlaySound(SoundInGame.PlayerGrunt);
                        ParticleManager.Instance.bloodEmitter.Reset(geom1.position, Vector2.Zero);
                        ParticleManager.Instance.bloodEmitter.Start();
                    }
                // The flame thrower drains 0.2 per event, half the ordinary enemy rate.
                life -= 0.2f;
                GamePad.SetVibration(GameInfo.Instance.playingPlayers[id].Value, 1f, 1f);
                hit = true;
            }
            else if (geom2.name == GeomName.PowerUp)
            {
                // Picking up a power-up goes through ActivatePowerUp, which refreshes the timer if
                // one is already active.
                ActivatePowerUp();
            }
        }       
    }
}
