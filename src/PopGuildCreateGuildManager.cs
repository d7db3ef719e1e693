/*
 * Runs the guild-creation popup. It opens the PopGuildCreateGuildMenu prefab and wires the menu's
 * create, icon and close buttons to this manager. It also re-checks the typed name about once a
 * second to show a hint under the input. Choosing an icon opens a second popup, whose callback
 * stores the chosen sprite name in IconName. Pressing create validates the name again and checks
 * the RMB cost, then closes the popup and passes [name, IconName] to the callback given to open.
 */
using System.Text.RegularExpressions;

using System;
using System.Collections.Generic;
using UnityEngine;
using view.ui;
using model;
using CYMEZO.Game;

using COTK;
using COTK.Controllers;
using CYMEZO.UIData;
using ui;
using utils;

public class PopGuildCreateGuildManager : PopManager {

    protected const string PANEL_PREFAB = "PopGuildCreateGuildMenu";

    protected GameObject windowPanel;

    protected PopGuildCreateMenu panelmenu;

    private bool MenuLoaded = false;

    private bool needRefresh = false;

    private bool isLoaded = false;

    private int frameCount = 0;

    /// <summary>
    /// Sprite name of the chosen guild icon. It starts at "1", the first name onIconSelectClick
    /// offers, and is sent together with the guild name on create.
    /// </summary>
    private string IconName = "1";
    private OnEvent onCreateDone;

    /// <summary>
    /// Time.time of the last live name check, which Update uses to limit checks to about one per
    /// second.
    /// </summary>
    private float lastTime=0;

    public override void open(object arg)
    {       
        // A non-null arg must be a List<object> with at least one element. Index 0, if set, is the
        // callback that receives the creation result.
        if (arg!=null)
        {
            List<object> param=(List<object>)arg;
            if(param[0]!=null)
            {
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
        ClientNotifier.Instance().Unbind<PopGuildCreateGuildManager>(this);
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
        if (panelmenu == null)
        {
            return;
        }
        // This only runs once panelmenu exists, because checkInputName reads its input field
        // without checking for null.
        if (Time.time - lastTime > 1)
        {
            lastTime = Time.time;
            checkInputName();
        }
    }

    private void initData()
    {
        if (panelmenu != null)
        {
            // Shows the RMB cost from GlobalVar.CreateGuildRMBValue and the starting icon as soon
            // as the panel is built.
            panelmenu.setResNum(GlobalVar.CreateGuildRMBValue+"");
            panelmenu.icon.GetComponent<UISprite>().spriteName = IconName;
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
            panelmenu.registIconClick(this.onIconSelectClick);
            panelmenu.registCloseClick(this.close);

            MenuLoaded = true;
            needRefresh = true;

            initData();
        }
    }

    private void onIconSelectClick(object arg)
    {
        List<PopIconName> icons = new List<PopIconName>();
        // Offers sprite names "1" to "20". The picker uses each name both as the sprite shown and
        // as the value returned on click.
        for(int i=1;i<=20;i++)
        {
            PopIconName n = new PopIconName();
            n.name = i+"";
            icons.Add(n);
        }
        List<object> param = new List<object>();
        // The callback goes first and the list second, the order PopGuildIconManager.open reads
        // them in.
        param.Add(new OnEvent(this.onIconSelectDoneClick));
        param.Add(icons);
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildIconControl", param, false, false);
    }

    private void onIconSelectDoneClick(object arg)
    {
        // A null choice keeps the previously chosen icon and sprite.
        if (arg == null)
        {
            return;
        }
        IconName = (string)arg;
        if (panelmenu != null)
        {
            panelmenu.icon.GetComponent<UISprite>().spriteName = IconName;
        }        
    }

    private void checkInputName()
    {
        string name = panelmenu.InputName.value;
        // The length comes from TextUtil.getStringLength, the same measure onCreateClick uses, so
        // the live hint and the create check agree.
        int length = TextUtil.getStringLength(name);
        // An empty field clears the hint instead of warning, so an untouched input shows no error.
        if (length <= 0)
        {
            panelmenu.setHint("");
            return;
        }
        // Allows only ASCII letters, digits, underscore and characters from \x4e00 to \x9fa5 (the
        // CJK ideograph range), so spaces and punctuation fail.
        Regex regex = new Regex("^[A-Za-z0-9_\x4e00-\x9fa5]+$"); 
        if (name != string.Empty && !regex.IsMatch(name))
        {
            panelmenu.setHint(LanguageCache.Get("TXT_ERROR_GUILDNAMEINVALID"));
            return;
        }
        // This check is needed besides the regex, because in .NET "$" also matches before a final
        // "\n", so "abcd\n" would pass the pattern.
        if (name.Contains("\n")||name.Contains("\r"))
        {
            panelmenu.setHint(LanguageCache.Get("TXT_ERROR_GUILDNAMEINVALID"));
            return;
        }
        // For example, a name of length 3, or of 13 or more, falls through to the length hint,
        // while 4 to 12 clears it.
        if (length >= 4 && length <= 12)
        {
            panelmenu.setHint("");
            return;
        }
        panelmenu.setHint(LanguageCache.Get("TXT_ERROR_GUILDNAMELENGTH"));        
    }

    private void onCreateClick(object arg)
    {
        if (panelmenu != null)
        {
            string name = panelmenu.InputName.value;
            int length = TextUtil.getStringLength(name);
            Regex regex = new Regex("^[A-Za-z0-9_\x4e00-\x9fa5]+$"); 
            // An empty name skips the pattern test here and is caught below by the length check as
            // length 0, which gives the length message.
            if (name != string.Empty && !regex.IsMatch(name))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDNAMEINVALID"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            if (name.Contains("\n")||name.Contains("\r"))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDNAMEINVALID"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            if (length >= 4 && length <= 12)
            {
                checkGuildName(name);
            }
            else
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDNAMELENGTH"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);                                
            }            
        }
    }

    private void checkGuildName(object arg)
    {
        // If the player lacks CreateGuildRMBValue of RMB, this returns here; the popup stays open
        // and no callback is made.
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(GlobalVar.CreateGuildRMBValue,GameValueType.RMB,true))
        {
            return;
        }
        OnGuildChange(arg);      
    }

    private void OnGuildChange(object arg)
    {
        string name= (string)arg;
        List<object> param = new List<object>();
        param.Add(name);
        param.Add(IconName);
        // The popup closes before the callback runs. The callback gets a List<object> holding the
        // name at index 0 and the icon sprite name at index 1.
        close(null); 
        if (onCreateDone != null)
        {
            onCreateDone(param);
        }       
    }

}
