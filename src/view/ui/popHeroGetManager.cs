/*
 * Shows heroes newly obtained from a gacha in the PopGetHeroMenu prefab. It passes the again
 * callback, the gacha and a close handler to the menu when the window is built. After a short
 * delay it hands the menu the gacha-show callback and the hero list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using view.ui;
using model;
using CYMEZO.Game;
using ui;
namespace view.ui
{
    public class PopHeroGetManager : PopManager
    {

        protected const string GETUI_PREFAB = "PopGetHeroMenu";

        protected GameObject window;

        protected PopHeroGetMenu menu;

        protected Gacha gacha;
        protected List<Item> heros;
         
        private OnEvent gachaShowClick;

        protected OnEvent buttonAgainClick;

        public override void open(object arg)
        {
            if (arg != null)
            {
                // arg must be an object[] of at least three elements: [0] Gacha, [1] List<Item> of
                // heroes and [2] an optional again callback. A null arg opens nothing.
                object[] param = (object[])arg;
                if (param[2] != null)
                {
                    buttonAgainClick = (OnEvent)param[2];
                }
                openUI((Gacha)param[0], (List<Item>)param[1]);
            }
        }

        public override void hide(object arg)
        {
            if (window != null)
            {
                // Hides by moving the window 3000 units up instead of deactivating it; reopen
                // moves it back to the origin.
                window.transform.localPosition = new Vector3(0, 3000, 0);    
            }
        }

        public override void reopen(object arg)
        {
            if (window != null)
            {
                window.transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        public void openUI(Gacha gacha, List<Item> heros)
        {
            this.gacha = gacha;
            this.heros = heros;

            String[] prefab ={ GETUI_PREFAB };
            OnInstantiateOver[] func ={ onInstantiated };
            UIManager.getInstance().openUI(prefab, onOpenCompleted, func, anchor, true);
        }

        protected void onOpenCompleted(GameObject go)
        {

        }

        public void registGachaShow(OnEvent gachaShowClick)
        {
            // Read only in showList, so a handler registered after open but before that delayed
            // call still reaches the menu.
            this.gachaShowClick = gachaShowClick;
        }

        protected void onInstantiated(GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                menu = this.window.GetComponent<PopHeroGetMenu>();
                menu.registAgainClick(buttonAgainClick);
                menu.SetGacha(gacha);
                menu.registCloseClick(this.close);
                // showList is invoked by name about 0.01 s later, so it must keep that name.
                Invoke("showList", 0.01f);
            }
        }

        void showList()
        {
            menu.registGachaShowClick(gachaShowClick);
            menu.ShowList(heros);
        }

        public override void destory(object arg)
        {
            if (menu != null)
            {
                menu.close();
            }
            UnityEngine.Object.Destroy(this.gameObject);
        }

    }
}
