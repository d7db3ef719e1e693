/*
 * Runs the guild announcement editor and the icon picker used when creating a guild.
 * PopGuildCreateReportManager reuses the PopGuildCreateMenu component on the
 * PopGuildCreateReportMenu prefab and fills its input with the cached announcement. On submit it
 * checks the text with the guild-name pattern but a length range of 2 to 60, then closes and
 * passes the text to the open callback. PopGuildIconManager takes a callback and a list of
 * PopIconName and fills a RecycleList with pooled buttons, each showing one sprite. A click closes
 * the picker and returns that icon name.
 */
using System.Text.RegularExpressions;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using view.ui;
using model;
using CYMEZO.Game;

using COTK;
using COTK.Controllers;
using ui;
using utils;

public class PopGuildCreateReportManager : PopManager {

    protected const string PANEL_PREFAB = "PopGuildCreateReportMenu";

    protected GameObject windowPanel;

    protected PopGuildCreateMenu panelmenu;

    private bool MenuLoaded = false;

    private bool needRefresh = false;

    private bool isLoaded = false;

    private int frameCount = 0;

    private string IconName = string.Empty;
    private OnEvent onCreateDone;

    public override void open(object arg)
    {       
        if (arg!=null)
        {
            List<object> param=(List<object>)arg;
            if(param[0]!=null)
            {
                // Index 0 of a non-null List<object> arg is the callback that receives the new
                // announcement text; the list must not be empty.
                onCreateDone = (OnEvent)param[0];
            }
        }
        openPanel();
    }

    private void openPanel()
    {    
        string[] prefab ={ PANEL_PREFAB };
        OnInstantiateOver[] func ={ onPanelInstantiated };
        UIManager.getInstance().openUI(prefab, onOpenCompleted, func, anchor, true);       
     }

    public override void destory(object arg)
    {
        ClientNotifier.Instance().Unbind<PopGuildCreateReportManager>(this);
        if (panelmenu != null)
        {
            panelmenu.close();
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public override void hide(object arg)
    {
    }

    public override void reopen(object arg)
    {
    }

    void Update()
    {
        // Once the menu has loaded, the first later frame sets frameCount to -1, and after that
        // this test is always false.
        if (MenuLoaded && frameCount != -1 && frameCount < Time.frameCount)
        {
            frameCount = -1;
        }
    }

    private void initData()
    {
        if (panelmenu != null)
        {
            // Prefills the current announcement from LocalCache, so submitting without changes
            // sends the existing text, as long as it passes validation.
            panelmenu.InputName.value = LocalCache.Gamer.Guild.Announcement;
        }
    }

    private void onOpenCompleted(GameObject go)
    {
    }

    private void onPanelInstantiated(GameObject window)
    {
        this.windowPanel = window;
        if (this.windowPanel != null)
        {
            panelmenu = windowPanel.GetComponent<PopGuildCreateMenu>();           
            panelmenu.registCreateClick(this.onCreateClick);
            // Only create and close are registered. No icon handler is wired for this menu.
            panelmenu.registCloseClick(this.close);

            MenuLoaded = true;
            needRefresh = true;

            initData();
        }
    }

    private void onCreateClick(object arg)
    {
        if (panelmenu != null)
        {
            string name = panelmenu.InputName.value;
            int length = TextUtil.getStringLength(name);
            Regex regex = new Regex("^[A-Za-z0-9_\x4e00-\x9fa5]+$"); 
            // Uses the same pattern as guild names, so an announcement cannot contain spaces or
            // punctuation other than underscore. Empty text skips this test and then fails the
            // length check.
            if (name != string.Empty && !regex.IsMatch(name))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDREPORTINVALID"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            // Catches a trailing "\n", which the "$" anchor would let through the pattern.
            if (name.Contains("\n")||name.Contains("\r"))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDREPORTINVALID"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            // For example, "ok" (length 2) is accepted, while text measuring 61 or more, or a
            // single character, gets the length message.
            if (length >= 2 && length <= 60)
            {
                checkGuildName(name);
            }
            else
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDREPORTLENGTH"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);                                
            }            
        }
    }

    /// <summary>
    /// Unlike guild creation, there is no resource check here; the text is passed straight on.
    /// </summary>
    private void checkGuildName(object arg)
    {
        OnGuildChange(arg);      
    }

    private void OnGuildChange(object arg)
    {
        string name = (string)arg;
        // Closes first, then passes the plain string, not a list, to the callback.
        close(null);
        if (onCreateDone != null)
        {
            onCreateDone(name);
        }       
    }

}

namespace view.ui
{
    /// <summary>
    /// One picker entry. Its name serves as both the sprite name and the value returned on click.
    /// </summary>
    public class PopIconName
    {
        public string name = "";
    }

    public class PopGuildIconManager : PopManager
    {

        protected const string UI_PREFAB = "PopGuildIconMenu";

        /// <summary>
        /// Found among the instantiated window's children in onInstantiated.
        /// </summary>
        protected RecycleList itemList;

        protected PopGuildIconMenu menu;

        protected GameObject window;

        protected OnEvent itemCallBack;

        List<PopIconName> iconList;

        public override void open(object arg)
        {

            // arg must be a List<object> with at least two elements: [0] is the selection callback
            // and [1] is the list of icons to show.
            if (arg != null)
            {
                List<object> param = (List<object>)arg;
                if (param[0] != null)
                {
                    itemCallBack = (OnEvent)param[0];
                }
                if (param[1] != null)
                {
                    iconList = (List<PopIconName>)param[1];
                }
            }
            // Uses the openUI overload that takes a single prefab name and one instantiate
            // callback.
            UIManager.getInstance().openUI(UI_PREFAB, onOpenCompleted, onInstantiated, anchor);
        }

        public override void destory(object arg)
        {
            if (menu != null)
            {
                menu.close();
            }
            UnityEngine.Object.Destroy(this.gameObject);
        }

        private void onOpenCompleted(GameObject go)
        {
        }

        private void onInstantiated(GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                menu = this.window.GetComponent<PopGuildIconMenu>();
                itemList = this.window.GetComponentInChildren<RecycleList>();
                menu.registIconClick(this.onItemClick);
                menu.registCloseClick(this.close);

                // Fills the list about 0.01 s later through Invoke by method name, so renaming
                // initList would stop the list from filling.
                Invoke("initList", 0.01f);
            }
        }

        private void initList()
        {
            if (menu != null)
            {
                // The list object is switched off and on, then given transToGameobject before
                // setContent receives iconList.
                itemList.gameObject.SetActive(false);
                itemList.gameObject.SetActive(true);
                itemList.setTransformFunction(transToGameobject);
                itemList.setContent(iconList);
            }
        }

        protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
        {
            // Every entry uses pool 0. A non-PopIconName object or an empty pool yields null.
            cacheIdx = 0;
            if (obj is PopIconName)
            {
                cacheIdx = 0;
                Queue<GameObject> cache = caches[cacheIdx];
                if (cache.Count > 0)
                {
                    GameObject go = cache.Dequeue();
                    PopIconName data = (PopIconName)obj;                    

                    // For example, entry "7" gets sprite "7" and button argument "7", so clicking
                    // it calls onItemClick with "7".
                    go.GetComponent<UIButtonMessageWithArg>().args = data.name+"";
                    go.GetComponent<UIButtonMessageWithArg>().enabled = true;
                    go.GetComponent<UISprite>().spriteName = data.name;                    

                    return go;
                }
            }
            return null;
        }

        private void onItemClick(object arg)
        {
            string name = (string)arg;
            // Closes the picker before calling back, so the caller receives only the chosen sprite
            // name.
            close(null);
            if (itemCallBack != null)
            {
                itemCallBack(name);
            }                        
        }       


    }

}
