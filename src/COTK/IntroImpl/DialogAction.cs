/*
 * Tutorial action that plays a list of dialog tasks through the guide manager. It reports itself
 * finished to its own IntroductionManager only when the dialog's completion callback runs.
 */
using System.Collections.Generic;
using OBRONEX.IntroSystem;
using COTK.Models;

namespace COTK.IntroImpl
{
    public class DialogAction : IAction
    {
        private List<DialogTask> dialogTasks;
        private IntroductionManager introManager;

        public DialogAction(List<DialogTask> dialogTasks, IntroductionManager introMgr)
        {
            this.dialogTasks = dialogTasks;
            this.introManager = introMgr;
        }

        public void act()
        {
            // Finishing is deferred to the callback, so the tutorial waits for the whole dialog
            // sequence to end.
            UIGuideManager.INSTANCE.PlayDialog(dialogTasks, () =>
            {
                introManager.OnActionFinished(this);
            });
        }
    }
}
