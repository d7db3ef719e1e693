/*
 * Battle report pop-up that lists key/value rows. updateList rebuilds the rows from a dictionary
 * by cloning listItem under the UITable listRoot, and closing destroys them. Opening pushes root
 * onto UIPopManager and closing pops it. The close button reaches its handler, with null, only
 * while the pop-up is open.
 */
using UnityEngine;
using UI;
using ui;
using System.Collections.Generic;

    public class PopMainReportMenu : UIComponent
    {
        protected const int ITEM_NAME  = 1;
        protected const int ITEM_DESC = 0;
        protected const int ITEM_LIST = 2;


        protected OnEvent buttonCloseClick;

        public UIPanel root;
        public UITable listRoot;
        public GameObject listItem;
        public GameObject HintLabel;

        public override void open()
        {
            UIPopManager.getInstence().pushWindows(root);
            base.open();
        }

        public override void onOpenComplete()
        {

            base.onOpenComplete();
        }

        public override void onCloseComplete()
        {
            UIPopManager.getInstence().popWindows(root);

            GameObject droot = listRoot.gameObject;
            // Destroy is deferred to frame end, so childCount stays fixed during the loop and
            // every row is removed.
            for (int i = 0; i < droot.transform.childCount; ++i)
            {
                Transform tran = droot.transform.GetChild(i);
                GameObject.Destroy(tran.gameObject);
            }
            base.onCloseComplete();
        }

        public void registCloseClick(OnEvent buttonCloseClick)
        {
            this.buttonCloseClick = buttonCloseClick;
        }

        private void onCloseClick()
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
        public void updateList(Dictionary<string, string> listData )
        {
            GameObject droot = listRoot.gameObject;
            for (int i = 0; i < droot.transform.childCount; ++i)
            {
                Transform tran = droot.transform.GetChild(i);
                GameObject.Destroy(tran.gameObject);
            }
            // Detaching at once means the table's children are only the new rows when it
            // repositions, not the destroyed ones still waiting for frame end.
            droot.transform.DetachChildren();

            int index = 0;

            // Rows follow Dictionary enumeration order, which that type does not promise to match
            // insertion order. Each row's UIRefrence holds the value label at objs[0] and the key
            // label at objs[1]. For example, {"Kills": "12"} gives a row whose key label reads
            // Kills and whose value label reads 12.
            foreach(string key in listData.Keys)
            {
                GameObject listobj = NGUITools.AddChild(droot, listItem);
                UIRefrence itemrefrence = listobj.GetComponent<UIRefrence>();
                UILabel valuelabel = itemrefrence.objs[0].GetComponent<UILabel>();
                valuelabel.text = listData[key];
                UILabel keylabel = itemrefrence.objs[1].GetComponent<UILabel>();
                keylabel.text = key;
                index++;
            }
            // Flags the table to lay out the new rows and resets the scroll view. Root must carry
            // a UIScrollView component, or this call fails.
            listRoot.repositionNow = true;
            root.transform.GetComponent<UIScrollView>().ResetPosition();
        }


    }
