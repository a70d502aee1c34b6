/*
 * Declares a single Activate method for objects that can be triggered.
 */
namespace Game2
{
    interface ITrigger
    {
        void Activate();
    }
}
