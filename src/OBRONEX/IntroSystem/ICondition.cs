/*
 * A tutorial step's condition, asked with the step and the screen event (UIID) that occurred;
 * onConditionOver is called once the step it guarded is done.
 */
namespace OBRONEX.IntroSystem
{
    public interface ICondition
    {
        bool match(int step, string UIID);
        void onConditionOver();
    }
}
