/*
 * Stamina info pop-up. Setters fill the current value, buy-count, next, full and gap labels. The
 * close button reaches the registered handler, with null, only while the pop-up is open.
 */
using UnityEngine;
using UI;
using ui;


    public class PopMainPhyMenu : UIComponent
    {

        protected OnEvent buttonCloseClick;
        public UIPanel root;
        public UILabel LabelNow;
        public UILabel LabelBuyTimes;
        public UILabel LabelNext;
        public UILabel LabelFull;
        public UILabel LabelGap;

        public override void open()
        {
            UIPopManager.getInstence().pushWindows(root);
            // This is set after pushWindows on every open, so root's previous position is replaced
            // with z -3000 before the base open runs.
            root.transform.localPosition = new Vector3(0f, 0f, -3000f);
            base.open();
        }

        public override void onOpenComplete()
        {

            base.onOpenComplete();
        }

        public override void onCloseComplete()
        {
            // Pops the same root that open pushed, which keeps UIPopManager's stack balanced.
            UIPopManager.getInstence().popWindows(root);
            base.onCloseComplete();
        }
        public void registerCloseClick(OnEvent buttonCloseClick)
        {
            this.buttonCloseClick = buttonCloseClick;
        }

        private void onCloseClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonCancel();
            if (buttonCloseClick != null)
            {
                buttonCloseClick(null);
            }
            Debug.Log("onCloseClick");
        }

        public void setNow(string now)
        {
            LabelNow.text = now;
        }

        public void setBuyTimes(string buyTimes)
        {
            LabelBuyTimes.text = buyTimes;
        }

        public void setNext(string next)
        {
            LabelNext.text = next;
        }

        public void setFull(string full)
        {
            LabelFull.text = full;
        }

        public void setLabelGap(string gap)
        {
            LabelGap.text = gap;
        }
    }
