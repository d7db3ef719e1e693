/*
 * Drives the time-limited battles menu (activeBattleMenuControl), opened from the village's
 * challenge button or by a TimeLimitCampaign Redirection. open asks the server for today's entries
 * (QueryTimeLimitCampaign) and loads the UIActiveBattleMenu view; when the entry list arrives each
 * open entry gets a campaign button (btnCampaign, its index as the argument) and the view shows
 * the first one: name, description, time left, attempts left, energy cost, required level and
 * drops. A campaign button checks the attempts and opens the line-up; its result enters the stage
 * (EnterCampaign) and the battle scene loads when the battle data arrives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using CYMEZO.Scene;
using CYMEZO.UIData;
using DrasaNia.Framework;

public class ActiveBattleMenuManager : NUIManager
{
    protected const string BG_PREFAB = "UIFullBG";
    protected const string UI_PREFAB = "UIActiveBattleMenu";

    protected GameObject windowBG;
    protected UIActiveBattleMenu menu;
    /// <summary>
    /// Today's open entries, in the order of the campaign buttons.
    /// </summary>
    private List<CampaignEntry> entries = new List<CampaignEntry>();
    private CampaignEntry battleEntry;

    public override void open(object arg)
    {
        ClientNotifier.Instance().Bind<ActiveBattleMenuManager>(this);
        ui.UIManager.getInstance().openUI(new string[] { BG_PREFAB, UI_PREFAB }, null,
            new ui.OnInstantiateOver[] { onBgInstantiated, onInstantiated }, anchor, true);
        WaitingManager.getInstance().StartConnecting();
        DataSender.QueryTimeLimitCampaign();
    }

    void onBgInstantiated(GameObject go)
    {
        windowBG = go;
        if (windowBG != null)
        {
            UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
            bg.registBackClick(onCloseClick);
            bg.registCloseClick(onCloseClick);
        }
    }

    void onInstantiated(GameObject window)
    {
        if (window == null)
            return;
        menu = window.GetComponent<UIActiveBattleMenu>();
        menu.registCloseClick(onCloseClick);
        menu.registBackClick(onCloseClick);
        menu.registBattleClick(onBattleClick);
        refreshMenu();
    }

    [Observer(NotifyType.CampaignEntryListUpdate)]
    public void OnEntryListUpdate(model.GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        entries = LocalCache.CampaignEntryList.Where(e => !e.HasExpired && e.Data != null).OrderBy(e => e.CampaignID).ToList();
        refreshMenu();
    }

    private void refreshMenu()
    {
        if (menu == null)
            return;
        for (int i = 0; i < menu.btnCampaign.Length; i++)
        {
            menu.btnCampaign[i].SetActive(i < entries.Count);
            UIButtonMessageWithArg button = menu.btnCampaign[i].GetComponent<UIButtonMessageWithArg>();
            if (button != null)
                button.args = i + string.Empty;
        }
        if (entries.Count == 0)
        {
            menu.setName(string.Empty);
            return;
        }
        CampaignSource source = entries[0].Data;
        CampaignHistory history = CampaignHelper.GetCampaignHistoryByCampaignID(LocalCache.Gamer, source.CampaignID);
        int used = history == null ? 0 : history.DailyTimes;
        menu.setName(source.Name);
        menu.setDesc(source.Description);
        menu.setTime(COTK.Controllers.Helpers.ActivityCampaignHelper.getActiveCampaignTimeDelta(source.CampaignID));
        menu.setRemainTimes(source.DailyMaxNumber > 0 ? (source.DailyMaxNumber - used) + string.Empty : "-");
        menu.setCost(source.CostEnergy + string.Empty);
        menu.setRequireLevel(source.RequireLevel + string.Empty);
        menu.ShowRewards(source.HeroDropList.Concat(source.ItemDropList).Where(d => d.ItemID > 0).Select(d => new Item(d.ItemID, d.MinNumber)).ToList());
    }

    /// <summary>
    /// arg is the campaign button's index. A stage without attempts left is refused; otherwise the
    /// line-up opens and its result enters the stage.
    /// </summary>
    private void onBattleClick(object arg)
    {
        int index;
        if (arg == null || !int.TryParse(arg.ToString(), out index) || index >= entries.Count)
            return;
        battleEntry = entries[index];
        CampaignHistory history = CampaignHelper.GetCampaignHistoryByCampaignID(LocalCache.Gamer, battleEntry.CampaignID);
        if (history != null && battleEntry.Data.DailyMaxNumber > 0 && history.DailyTimes >= battleEntry.Data.DailyMaxNumber)
        {
            TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_NOTENOUGHBATTLETIMES);
            return;
        }
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", new object[] { new OnEvent(BattleFieldEnter), windowBG, false, 1, null });
    }

    /// <summary>
    /// arg is the line-up's [background, formation group]. Like the campaign's stages, the fight
    /// needs the energy and a line-up; it comes back to this menu.
    /// </summary>
    private void BattleFieldEnter(object arg)
    {
        List<object> objList = (List<object>)arg;
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughEnergy(battleEntry.Data.CostEnergy))
            return;
        if (HeroHelper.GetFormationHeroList(LocalCache.Gamer, 1).Count <= 0)
        {
            MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_FORMATION_INVALID, model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, null, null, null, (int)MessageChooseType.CHOOSE_REGET);
            return;
        }
        UIDataManager.getInstance().setLastPos(new Redirection { Type = RedirectionType.TimeLimitCampaign, ID = string.Empty });
        WaitingManager.getInstance().StartConnecting();
        DataSender.EnterCampaign(battleEntry.CampaignID, (int)objList[1]);
    }

    [Observer(NotifyType.BattleLoaded)]
    public void OnBattleLoaded(model.GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<ActiveBattleMenuManager>(this);
        WaitingManager.getInstance().StopConnecting();
        SceneManager.getInstence().loadScene(SceneType.ARENA);
    }

    private void onCloseClick(object arg)
    {
        close(null);
    }

    void OnDestroy()
    {
        ClientNotifier.Instance().Unbind<ActiveBattleMenuManager>(this);
    }

    public override void hide(object arg)
    {
        if (menu != null)
            menu.gameObject.SetActive(false);
    }

    public override void reopen(object arg)
    {
        if (menu != null)
            menu.gameObject.SetActive(true);
        refreshMenu();
    }

    public override void destory(object arg)
    {
        if (menu != null)
            menu.close();
        if (windowBG != null)
            windowBG.GetComponent<UIFullBGMenu>().close();
        Destroy(gameObject);
    }
}
