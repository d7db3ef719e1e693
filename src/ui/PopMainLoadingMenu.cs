/*
 * Loading pop-up that shows progress on a slider and a text label. Open calls base.open before
 * pushing root onto UIPopManager, and close pops root before the base close runs.
 */
using UnityEngine;
using UI;
using ui;

namespace UI
{
    public class PopMainLoadingMenu : UIComponent
    {
        public UIPanel root;
        public UISlider ProgressSlider;
        public UILabel LabelLoadingValue;

        public override void open()
        {
            base.open();
            UIPopManager.getInstence().pushWindows(root);
        }

        public override void onCloseComplete()
        {
            UIPopManager.getInstence().popWindows(root);
            base.onCloseComplete();
        }

        public UISlider GetProgressSlider()
        {
            return ProgressSlider;
        }

        /// <summary>
        /// A maxValue of zero or less sets the slider to 0, which avoids dividing by zero.
        /// Otherwise the ratio is computed in float; for example, 30 of 120 gives 0.25.
        /// </summary>
        public void SetProgressSlider(int value, int maxValue)
        {
            if (maxValue <= 0)
            {
                ProgressSlider.value = 0;
            }
            else
            {
                float progress = (float)value / (float)maxValue;
                ProgressSlider.value = progress;
            }
        }

        public UILabel GetLabelLoadingValue()
        {
            return LabelLoadingValue;
        }

        public void SetLabelLoadingValue(string value)
        {
            LabelLoadingValue.text = value;
        }

    }
}
