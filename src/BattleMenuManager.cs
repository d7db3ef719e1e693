/*
 * Drives the campaign's chapter map (battleMenuControl), opened from the village's battle button or
 * by a campaign Redirection. open builds one row per chapter the gamer has reached: a Normal chapter
 * is the stages sharing a Prefix's first two parts ("1-1"), an Elite chapter those sharing the
 * first part; a chapter is reached when one of its stages can be entered. Each row shows the
 * chapter's first stage name and its stars won of the stars possible; a tap opens the chapter's
 * stage list (battleChapterControl) with the reachable stages. A Redirection whose ID names a
 * stage ("1-1-2", or "1-1-2-1" for the latest) opens that chapter at once with the stage hinted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using COTK;
using CYMEZO.Game;
using DrasaNia.Framework;

public class BattleMenuManager : NUIManager
{
    protected const string BG_PREFAB = "UIFullBG";

    protected GameObject windowBG;
    /// <summary>
    /// Row objects by the chapter key they open ("Normal:1-1", "Elite:2").
    /// </summary>
    private Dictionary<GameObject, string> rows = new Dictionary<GameObject, string>();

    public override void open(object arg)
    {
        ClientNotifier.Instance().Bind<BattleMenuManager>(this);
        ui.UIManager.getInstance().openUI(new string[] { BG_PREFAB }, null, new ui.OnInstantiateOver[] { onBgInstantiated }, anchor, true);

        Redirection redirection = arg as Redirection;
        if (redirection != null && !string.IsNullOrEmpty(redirection.ID))
        {
            string[] parts = redirection.ID.Split('-');
            CampaignType type = redirection.Type == RedirectionType.EliteCampaign ? CampaignType.Elite : CampaignType.Normal;
            string prefix = string.Join("-", parts.Take(3).ToArray());
            openChapter(ChapterKey(type, prefix), prefix);
        }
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
        refreshRows();
    }

    /// <summary>
    /// "1-1" for the Normal stage "1-1-3", "Elite2" for the Elite stage "2-1-1".
    /// </summary>
    private static string ChapterKey(CampaignType type, string prefix)
    {
        string[] parts = prefix.Split('-');
        return type == CampaignType.Elite ? "Elite" + parts[0] : parts[0] + "-" + parts[1];
    }

    /// <summary>
    /// The chapter's stages that can be entered, by CampaignID, as the gamer's histories (a new
    /// history for a stage not fought yet).
    /// </summary>
    private static List<CampaignHistory> getStages(string key)
    {
        List<CampaignHistory> stages = new List<CampaignHistory>();
        foreach (CampaignSource source in SourceCache<CampaignSource>.GetSourceList().OrderBy(c => c.CampaignID))
        {
            if ((source.Type != CampaignType.Normal && source.Type != CampaignType.Elite) || ChapterKey(source.Type, source.Prefix) != key)
                continue;
            string[] parts = source.Prefix.Split('-');
            if (!CampaignHelper.CheckCampaignBattleCanOpen(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), source.Type))
                continue;
            CampaignHistory history = CampaignHelper.GetCampaignHistoryByCampaignID(LocalCache.Gamer, source.CampaignID);
            stages.Add(history ?? new CampaignHistory { CampaignID = source.CampaignID });
        }
        return stages;
    }

    /// <summary>
    /// One row per reached chapter, in stage order, named "chapter" + key.
    /// </summary>
    private void refreshRows()
    {
        foreach (GameObject row in rows.Keys)
            Destroy(row);
        rows.Clear();
        IEnumerable<string> keys = SourceCache<CampaignSource>.GetSourceList().OrderBy(c => c.CampaignID)
            .Where(c => c.Type == CampaignType.Normal || c.Type == CampaignType.Elite)
            .Select(c => ChapterKey(c.Type, c.Prefix)).Distinct();
        foreach (string key in keys)
        {
            List<CampaignHistory> stages = getStages(key);
            if (stages.Count == 0)
                continue;
            int total = SourceCache<CampaignSource>.GetSourceList().Count(c => (c.Type == CampaignType.Normal || c.Type == CampaignType.Elite) && ChapterKey(c.Type, c.Prefix) == key) * 3;
            GameObject row = new GameObject("chapter" + key);
            row.transform.parent = transform;
            row.AddComponent<BoxCollider>();
            UIButtonMessage message = row.AddComponent<UIButtonMessage>();
            message.target = gameObject;
            message.functionName = "onChapterClick";
            row.AddComponent<UILabel>().text = stages[0].Data.Name + " " + stages.Sum(h => h.StarLevel) + "/" + total;
            rows.Add(row, key);
        }
    }

    void onChapterClick(GameObject row)
    {
        string key;
        if (row != null && rows.TryGetValue(row, out key))
            openChapter(key, string.Empty);
    }

    private void openChapter(string key, string hint)
    {
        List<CampaignHistory> stages = getStages(key);
        if (stages.Count == 0)
            return;
        List<object> objList = new List<object>();
        objList.Add(stages);
        objList.Add(windowBG);
        objList.Add(hint);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/battleChapterControl", objList, false, false);
    }

    [Observer(NotifyType.CampaignRenewHistory)]
    public void OnBattleRenew(model.GameEvent evt)
    {
        refreshRows();
    }

    private void onCloseClick(object arg)
    {
        close(null);
    }

    public override void hide(object arg)
    {
        foreach (GameObject row in rows.Keys)
            row.SetActive(false);
    }

    public override void reopen(object arg)
    {
        refreshRows();
    }

    void OnDestroy()
    {
        ClientNotifier.Instance().Unbind<BattleMenuManager>(this);
    }

    public override void destory(object arg)
    {
        if (windowBG != null)
            windowBG.GetComponent<UIFullBGMenu>().close();
        Destroy(gameObject);
    }
}
