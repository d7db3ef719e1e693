/*
 * Lists the current text announcements in the announcement pop-up. open loads the menu prefab, and
 * onInstantiated wires closing. onOpenCompleted binds this object to ClientNotifier and builds the
 * list from LocalCache.AnnouncementList. When an AnnouncementListUpdate notification arrives, the
 * list is rebuilt and the binding dropped. reopen runs the same load path, so both the binding and
 * the list are set up again. An optional callback taken in open runs after the menu finishes
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.UIData;

/// <summary>
/// PopMainReport管理器
/// </summary>
namespace view.ui
{
    public class PopMainReportManager : PopManager
    {
        /// <summary>
        /// 界面预设名
        /// </summary>
        protected const string UI_PREFAB = "PopMainReportMenu";

        /// <summary>
        /// 界面脚本
        /// </summary>
        protected PopMainReportMenu menu;

        /// <summary>
        /// 界面GO
        /// </summary>
        protected GameObject window;

        /// <summary>
        /// 关闭回调
        /// </summary>
        protected OnEvent closeCallBack;

        /// <summary>
        /// 父节点
        /// </summary>
        public Transform parent;

        /// <summary>
        /// xml缓存的成功、失败次数
        /// </summary>
        private model.Configuration config;

        /// <summary>
        /// 缓存编辑的阵型数
        /// </summary>
        private List<FormationSource> source;

        #region instans

        /// <summary>
        /// 实例
        /// </summary>
        public PopMainReportManager()
        {
        }

        #endregion

        /// <summary>
        /// 界面打开回调
        /// </summary>
        /// <param name="GameObject"></param>
        //注意：有时需要reopen,需要先close，然后重新打开界面
        private void onOpenCompleted(GameObject go)
        {
            // Binding before initData means a list update that arrives later triggers a rebuild.
            COTK.ClientNotifier.Instance().Bind<PopMainReportManager>(this);
            this.initData();
        }

        /// <summary>
        /// 初始化界面完成回调
        /// </summary>
        /// <param name="GameObject">界面gameobject</param>
        private void onInstantiated(GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                this.menu = this.window.GetComponent<PopMainReportMenu>();

                this.menu.registCloseClick(this.close);
                // onClose is attached to the menu's close-complete event, so the caller's callback
                // runs after the close finishes, not when the button is pressed.
                this.menu.AddOnCloseComplete(this.onClose);
            }
        }

        /// <summary>
        /// 界面关闭回调
        /// </summary>
        private void onClose()
        {
            if (closeCallBack != null)
            {
                closeCallBack(null);
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void initData()
        {
            if (menu != null)
            {
                // Only text-type announcements are listed; other types in the cache are left out.
                List<Announcement> tempAnnouncementList = LocalCache.AnnouncementList.FindAll(a => a.Type == AnnouncementType.Text).ToList();

                // The list is sorted by LastUpdateTime before the dictionary is filled. This order
                // decides which of two announcements sharing a title is kept.
                tempAnnouncementList.Sort(new COTK.Utils.SortComparator<Announcement, DateTime>(ac => ac.LastUpdateTime, true));
                Dictionary<string, string> contents = new Dictionary<string, string>();
                for (int i = 0; i < tempAnnouncementList.Count; i++)
                {
                    // Announcements whose EndTime is at or before the server's current time are
                    // skipped.
                    if (LocalCache.Server.ServerTime.CompareTo(tempAnnouncementList[i].EndTime) >= 0)
                        continue;
                    // Content "Title|Body" becomes key Title and value Body, and anything after a
                    // second bar is dropped. Each backslash followed by n in the text becomes a
                    // real line break.
                    string[] parts = tempAnnouncementList[i].Content.Split('|');
                    if (parts.Length > 1)
                    {
                        string key = parts[0];
                        string value = parts[1];
                        value = value.Replace("\\n", "\n");
                        // A repeated title keeps the first entry and drops the later one.
                        if (contents.ContainsKey(key) == false)
                            contents.Add(key, value);
                    }
                    else
                    {
                        //如果没有标题，直接放入hashtable,还很要防止key相同
                        string value = parts[0];
                        value = value.Replace("\\n", "\n");
                        // Untitled text is keyed by its list index, for example "3" for the fourth
                        // item, so untitled entries never collide with each other.
                        if (contents.ContainsKey(i + "") == false)
                            contents.Add(i + "", value);
                    }
                }
                menu.updateList(contents);
                // The hint label shows only when no announcement survives the filters.
                if (contents.Count > 0)
                {
                    utils.NGUItools.ShowGameObject(menu.HintLabel, false);
                }
                else
                {
                    utils.NGUItools.ShowGameObject(menu.HintLabel, true);
                }
            }
        }

        #region override

        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="arg">参数</param>
        public override void open(object arg)
        {
            if (arg != null)
            {
                List<object> args = (List<object>)arg;
                if (args[0] != null)
                {
                    // The close callback is read from the second slot of the argument list.
                    closeCallBack = (OnEvent)args[1];
                }
            }

            global::ui.UIManager.getInstance().openUI(PopMainReportManager.UI_PREFAB, this.onOpenCompleted, this.onInstantiated, this.anchor);
        }

        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="arg">参数</param>
        public override void destory(object arg)
        {
            COTK.ClientNotifier.Instance().Unbind<PopMainReportManager>(this);
            // Clears the report flag on UIDataManager as the pop-up goes away.
            UIDataManager.getInstance().setNeedReport(false);
            if (this.menu != null)
                this.menu.close();
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        /// <param name="arg"></param>
        public override void hide(object arg)
        {
            // Unlike destory, this only closes the menu; the binding and this object stay.
            if (this.menu != null)
                this.menu.close();
        }

        /// <summary>
        /// 公告更新
        /// </summary>
        /// <param name="evt">广播事件</param>
        [COTK.Observer(COTK.NotifyType.AnnouncementListUpdate)]
        public void AnnouncementUpdate(model.GameEvent evt)
        {
            // Unbinds before rebuilding, so only one update notification is handled per open;
            // reopen binds again.
            COTK.ClientNotifier.Instance().Unbind<PopMainReportManager>(this);
            initData();
        }

        /// <summary>
        /// 重打开
        /// </summary>
        /// <param name="arg">参数</param>
        public override void reopen(object arg)
        {
            global::ui.UIManager.getInstance().openUI(PopMainReportManager.UI_PREFAB, this.onOpenCompleted, this.onInstantiated, this.anchor);
        }

        #endregion
    }
}
