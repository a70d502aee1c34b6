namespace Game2
{
    /// <summary>
    /// The collision categories a Geom belongs to and lists in CollidesWith; two geoms collide
    /// when either lists the other's category.
    /// </summary>
    public static class Category
    {
        public const int Player = 0;
        public const int PlayerBullet = 1;
        public const int PowerUp = 2;
        public const int EnemyBullet = 3;
        public const int Shield = 4;
        public const int HelicoSpawner = 5;
        public const int Enemy = 6;
        public const int Explosive = 7;
        public const int BridgeTrigger = 8;
        public const int Pic = 9;
        public const int FlameThrower = 10;
        public const int Crusher = 11;
        public const int Platform = 12;
        public const int ElectricWire = 13;
    }
}
