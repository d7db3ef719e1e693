/*
 * Button feedback: every click plays the click sound; closing and cancelling play it too.
 */
namespace utils
{
    public class UIButtonTools
    {
        public static void onButtonClick()
        {
            AudioManager.getInstance().PlaySound(AudioConstants.SOUND_BUTTONCLICK, false);
        }

        public static void onButtonCancel()
        {
            AudioManager.getInstance().PlaySound(AudioConstants.SOUND_BUTTONCLICK, false);
        }
    }
}
