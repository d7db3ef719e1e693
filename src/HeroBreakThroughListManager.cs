/*
 * Restricts the material picker to owned heroes whose template HeroID matches the required
 * material, leaving out the hero being powered up, and caps picks at the material's Number.
 * openList unpacks the caller's five-slot array, then either loads fresh prefabs or reuses the
 * given background. heroButtonClick toggles heroes in the selection list it received, which is the
 * caller's own list object, so picks are visible to the caller without copying.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using model.hero;
using ui;
using CYMEZO.Game;
using COTK.Controllers;

public class HeroBreakThroughListManager : HeroMergeMatListManager
{
    /// <summary>
    /// Set only from slot 4 in openList; getHeroList and heroButtonClick read its HeroID and
    /// Number.
    /// </summary>
    protected PowerUpMaterial mat;

    public HeroBreakThroughListManager() { }

    protected override List<HeroContainer> getHeroList()
    {
        List<HeroContainer> listOrigin = LocalCache.Gamer.HeroList;
        List<HeroContainer> result = new List<HeroContainer>();
        foreach (HeroContainer hero in listOrigin)
        {
            int heroId = hero.Hero.Data.HeroID;
            // Comparing UniqueID rather than HeroID keeps the target hero itself out of the list,
            // since it shares the same template ID.
            if (heroId == mat.HeroID && hero.Hero.UniqueID != mergeHero.Hero.UniqueID) {
                result.Add(hero);
            }
        }
        return result;
    }

    protected override void openList(object arg)
    {
        GameObject bg = null;
        heroMatList = new List<HeroContainer>();
        mergeHero = null;
        if (arg != null)
        {
            // Slots are positional: 0 target hero, 1 selected list, 2 selection callback, 3
            // background, 4 material; a null slot leaves its field as it was.
            object[] datas = (object[])arg;
            if (datas[0] != null)
            {
                mergeHero = (HeroContainer)datas[0];
            }
            if (datas[1] != null)
            {
                heroMatList = (List<HeroContainer>)datas[1];
            }
            if (datas[2] != null)
            {
                heroMatSelect = (OnEvent)datas[2];
            }
            if (datas[3] != null)
            {
                bg = (GameObject)datas[3];
            }
            if (datas[4] != null) {
                mat = (PowerUpMaterial)datas[4];
            }
        }
        windowBG = bg;
        if (windowBG == null)
        {
            string[] prefab = { UI_PREFAB, BG_PREFAB, PANEL_PREFAB };
            OnInstantiateOver[] onInstances = { new OnInstantiateOver(onInstantiated), new OnInstantiateOver(onBgInstantiated), new OnInstantiateOver(onPanelInstantiated) };
            UIManager.getInstance().openUI(prefab,
                new OnOpenComplete(onOpenCompleted), onInstances, this.anchor, true);
        }
        else
        {
            isHasBG = true;
            reopen(windowBG);
        }
    }

    protected override void heroButtonClick(object arg)
    {
        if (arg == null)
        {
            return;
        }
        HeroContainer hero = (HeroContainer)arg;
        if (hero.Hero.HeroID <= 0) {
            return;
        }
        if (mergeHero != null && mergeHero == hero) {
            return;
        }
        GameObject currentHero = listHeroBtn.Find(h => h.GetComponent<HeroHeadComponent>().getHero() == hero);
        // Clicking a picked hero deselects it. Adding stops at mat.Number: with Number 2 and two
        // heroes picked, a third pick is ignored until one is removed.
        if (heroMatList.Contains(hero))
        {
            heroMatList.Remove(hero);
            currentHero.GetComponent<HeroHeadComponent>().setSelected(false);
        }
        else
        {
            if (heroMatList.Count >= mat.Number) {
                return;
            }
            currentHero.GetComponent<HeroHeadComponent>().setSelected(true);
            heroMatList.Add(hero);
        }
    }
}
