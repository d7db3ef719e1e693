/*
 * A tutorial step's action; it tells the introduction manager when it has finished.
 */
namespace OBRONEX.IntroSystem
{
    public interface IAction
    {
        void act();
    }
}
