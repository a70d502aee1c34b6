/*
 * Names each enemy kind, such as the value Artillery assigns itself.
 */
namespace Game2
{
    public enum EnemyType
    {
        Runner,
        Gunner,
        Sniper,
        Artillery,
        Flyer,
        Monkey,
        Minispider
    }
}
