/*
 * One line of a tutorial dialog, played in order by the guide manager.
 */
namespace OBRONEX.IntroSystem
{
    public class DialogTask
    {
        public string text;
    }
}
