/*
 * A grid of reward icons: ShowRewards puts one pooled cell per item (a hero head for heroes and
 * hero fragments, an item slot otherwise) through HeroUtils.ShowItemIconByCache in place of the
 * earlier ones, ClearRewards gives every cell back to ComponentCache, and SlideShow reveals the
 * cells one by one, every SLIDE_INTERVAL seconds, before calling its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using UnityEngine;

public class UIRewardsList : MonoBehaviour
{
    public const float SLIDE_INTERVAL = 0.1f;

    public UIGrid grid;

    private List<GameObject> cells = new List<GameObject>();

    public IEnumerable<HeroHeadComponent> heroComs
    {
        get { return cells.Where(c => c != null).Select(c => c.GetComponent<HeroHeadComponent>()).Where(c => c != null); }
    }

    public IEnumerable<EquipItemComponent> itemComs
    {
        get { return cells.Where(c => c != null).Select(c => c.GetComponent<EquipItemComponent>()).Where(c => c != null); }
    }

    public void ShowRewards(List<Item> items)
    {
        ClearRewards();
        foreach (Item item in items)
        {
            GameObject cell = utils.HeroUtils.ShowItemIconByCache(grid.gameObject, item);
            if (cell != null)
            {
                cells.Add(cell);
            }
        }
        grid.repositionNow = true;
    }

    public void ClearRewards()
    {
        foreach (GameObject cell in cells)
        {
            if (cell == null)
            {
                continue;
            }
            if (cell.GetComponent<HeroHeadComponent>() != null)
            {
                ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(cell);
            }
            else
            {
                ui.ComponentCache.GetInstance().Pool<EquipItemComponent>(cell);
            }
        }
        cells.Clear();
    }

    public void SlideShow(Action onDone)
    {
        StartCoroutine(slide(onDone));
    }

    private IEnumerator slide(Action onDone)
    {
        List<GameObject> shown = cells.Where(c => c != null).ToList();
        foreach (GameObject cell in shown)
        {
            cell.SetActive(false);
        }
        foreach (GameObject cell in shown)
        {
            yield return new WaitForSeconds(SLIDE_INTERVAL);
            if (cell != null)
            {
                cell.SetActive(true);
            }
        }
        if (onDone != null)
        {
            onDone();
        }
    }
}
