/*
 * Binds a boss unit to its portrait and multi-segment health bar, then polls the unit every frame.
 * SetHero must run first: it loads the portrait once, fills it from the unit's data, sets the
 * bar's total HP and resets the cached HP so the next Update redraws. Update moves between a
 * living state, where only an HP change redraws the bar and low-health warning, and a dead state,
 * where the portrait stays grey until HP rises above zero again.
 */
using System.Collections.Generic;
using model.hero;
using utils;
using COTK.Helpers;
using UnityEngine;

using UCHeroResMap = CYMEZO.Game.HeroSource;

public class UIBOSSBar : MonoBehaviour {
	private COTK.Models.HeroUnitModel hero;
    int currentHP;
    public UIBOSSHPBar heroBar;
    public GameObject lowBlood;
    bool isLowBloodEnable = true;
    bool isDead = false;
    HeroHeadComponent headCom;

	// Use this for initialization
	void Start () {
    }

    public void SetHero(COTK.Models.HeroUnitModel hero)
    {
        this.hero = hero;
        int prefabId = hero.getID();
        UCHeroResMap heroResMap = HeroHelper.GetHeroByMobID(prefabId);
        // When HeroHelper maps the mob ID to a hero entry, the icon uses that entry's HeroID;
        // otherwise the mob ID itself is used.
        int heroId = prefabId;
        if (heroResMap != null) {
            heroId = heroResMap.HeroID;
        }
        // The portrait object is created only on the first call and reused afterwards; later calls
        // only refresh its contents.
        if (headCom == null) {
            GameObject heroItemObject = IconUtil.getInstance().LoadHeroIcon(heroId);
            RenderQueuePromoter.SetRendererQueue(heroItemObject.transform, 3100, 50);
            heroItemObject.transform.parent = transform;
            heroItemObject.transform.localPosition = Vector3.zero;
            heroItemObject.transform.localScale = Vector3.one;
            headCom = heroItemObject.GetComponent<HeroHeadComponent>();
        }
        
        HeroContainer container = HeroUtils.convertToHeroContainer(prefabId, 0, 0, null, 0);
        container.Hero.Rank = hero.Data.Rank;
        List<HeroHeadComponent.HeroHeadPart> partList = new List<HeroHeadComponent.HeroHeadPart>();
        if (heroResMap != null) {
            partList.Add(HeroHeadComponent.HeroHeadPart.Background);
            headCom.setHeadWithArgs(container, partList);
        } else {
            headCom.setHeadWithArgs(container, partList);
        }
        heroBar.setTotalHP(hero.getTotalHP());
        heroBar.SetBarVisibel(true);
        Debug.LogError("hhhhppp:" + hero.getTotalHP());
        // No positive HP equals -100, so the first Update after SetHero always redraws the bar.
        currentHP = -100;
        isDead = false;
    }

    public void EnableLowBlood(bool isEnable) {
        if (lowBlood != null && isLowBloodEnable != isEnable) {
            isLowBloodEnable = isEnable;
            if (!isLowBloodEnable) {
                lowBlood.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the warning only for a fraction strictly between 0 and 0.2; for example 150 of 1000 HP
    /// gives 0.15 and shows it if enabled, while 0 at death hides it.
    /// </summary>
    void BloodUpdate(float bloodSize) {
        if (lowBlood == null) {
            return;
        }
        if (bloodSize > 0 && bloodSize < 0.2f) {
            lowBlood.SetActive(isLowBloodEnable);
        } else {
            lowBlood.SetActive(false);
        }
    }
	
	void Update () {
        if (hero != null) {
            if (!isDead) {
                if (hero.getHP() <= 0) {
                    isDead = true;
                    heroBar.setBarSize(0);
                    BloodUpdate(0);
                    headCom.setGrey(true);
                } else if (hero.getHP() != currentHP) {
                    float percent = (float)hero.getHP() / (float)hero.getTotalHP();
                    BloodUpdate(percent);
                    heroBar.setBarSize(percent);
                    currentHP = hero.getHP();
                }
            } else {
                if (hero.getHP() > 0) {
                    isDead = false;
                    heroBar.SetBarVisibel(true);
                    float percent = (float)hero.getHP() / (float)hero.getTotalHP();
                    BloodUpdate(percent);
                    heroBar.setBarSize(percent);
                    currentHP = hero.getHP();
                    headCom.setGrey(false);
                }
            }
        }
	}
}
