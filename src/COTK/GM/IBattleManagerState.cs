/*
 * A stage of the battle manager (fighting, checking out ...): entered, updated each frame, left.
 */
namespace COTK.GM
{
    public interface IBattleManagerState
    {
        void enterState();
        void Update();
        void exitState();
    }
}
