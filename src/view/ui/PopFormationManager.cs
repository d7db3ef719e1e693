/*
 * Shows a popup of battle formations and returns the one the player picks. open loads the
 * formation sources, takes a set callback and a close callback from an optional argument list, and
 * asks the UI manager for the panel. onInstantiated then wires the panel and fills it by formation
 * name. Picking a formation passes the panel's argument to the set callback and closes the popup.
 * The close callback fires when the panel reports that its close is complete.
 */
using System.Collections.Generic;
using model;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.UIData;

namespace view.ui
{
    /// <summary>
    ///     阵形弹出窗
    /// </summary>
    public class PopFormationManager : PopManager
    {
        protected const string UI_PREFAB = "PopFormationList";

        protected PopFormationMenu menu;

        protected GameObject window;

        protected OnEvent setCallBack;

        protected OnEvent closeCallBack;

        public Transform parent;
        private Configuration config;

        private List<FormationSource> source;

        private void onOpenCompleted(GameObject go)
        {
        }


        private void onInstantiated(GameObject window)
        {
            this.window = window;

            if (this.window != null)
            {
                menu = this.window.GetComponent<PopFormationMenu>();
                menu.registFormSetClick(onSetClick);
                menu.registCloseClick(close);
                menu.AddOnCloseComplete(onClose);

                initData();
            }
        }

        /// <summary>
        ///     当关闭回调
        /// </summary>
        private void onClose()
        {
            if (closeCallBack != null)
            {
                closeCallBack(null);
            }
        }

        /// <summary>
        ///     设置回调
        /// </summary>
        /// <param name="arg"></param>
        private void onSetClick(object arg)
        {
            // The caller gets the choice before the popup is closed.
            if (setCallBack != null)
            {
                setCallBack(arg);
            }

            close(null);
        }

        /// <summary>
        /// Fills two lookups keyed by formation name, one with the description and one with the
        /// slot list. Dictionary.Add throws on a repeated key, so formation names must be unique.
        /// Nothing is filled if no source list was loaded.
        /// </summary>
        private void initData()
        {
            if (menu != null && source != null)
            {
                Dictionary<string, string> desdic = new Dictionary<string, string>();
                Dictionary<string, List<int>> slotListDic = new Dictionary<string, List<int>>();
                for (int i = 0; i < this.source.Count; i++)
                {
                    desdic.Add(source[i].Name, source[i].Description);
                    slotListDic.Add(source[i].Name, source[i].SlotList);
                }
                menu.updateList(desdic,slotListDic);
            }
        }

        public override void open(object arg)
        {
            // Sources are read before openUI, so initData finds them when the panel is
            // instantiated.
            config = UIDataManager.getInstance().getConfig();
            source = UIDataManager.getInstance().getFormationSourceList();
            if (arg != null)
            {
                List<object> args = (List<object>) arg;
                if (args[0] != null)
                {
                    setCallBack = (OnEvent) args[0];
                }

                if (args[1] != null)
                {
                    closeCallBack = (OnEvent) args[1];
                }
            }


            global::ui.UIManager.getInstance().openUI(UI_PREFAB, onOpenCompleted, onInstantiated, anchor);
        }

        public override void destory(object arg)
        {
            if (menu != null)
            {
                menu.close();
            }

            Destroy(gameObject);
        }
    }
}
