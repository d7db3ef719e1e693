/*
 * Drives one hero portrait in the battle skill bar: cooldown fill, health bar, low-health warning,
 * highlight frame and the skill cost popup. SetHero loads the portrait, wires its click, press and
 * release listeners and resets state. SetAction supplies the callback and the handler number
 * passed back on click, and BrightFrame decides whether a click is accepted. Update polls the unit
 * every frame for cooldown and HP, moving between living and dead states. Pressing the portrait
 * pops up the cost label, and releasing it shrinks the label away after a delay.
 */
using System.Collections.Generic;
using model.hero;
using utils;
using COTK.Helpers;
using UnityEngine;

using UCHeroResMap = CYMEZO.Game.HeroSource;

public class UISkillHeroHead : MonoBehaviour {
    public UIHeroBar heroBar;
    public GameObject frame;
    int currentHP;
    public UISprite CDFrame;
    COTK.Models.HeroUnitModel hero;
    System.Action<int> onClick;

    /// <summary>
    /// A number given through SetAction and handed back unchanged to onClick.
    /// </summary>
    int handler;


    bool isBright;
    bool isDead = false;

    public GameObject lowBlood;
    public GameObject focus;
    public UILabel nuqiValue;
    TweenScale tweenScale;
    static readonly int HEADNUM_PER_ATLAS = 100;
    static readonly float SCALE_DURATION_IN = 0.01f;
    static readonly float SCALE_DURATION_OUT = 0.2f;
    static readonly float SCALE_RESERVE = 0.5f;
    /// <summary>
    /// Set while a press that began on an unlit frame is held, blocking OnFrameClick until release
    /// clears it.
    /// </summary>
    bool clickProtect = false;

    bool isLowBloodEnable = true;

    HeroHeadComponent headCom;

    void Start () {
        // The tween is added at runtime to the cost label's parent and starts collapsed at zero
        // scale.
        tweenScale = nuqiValue.transform.parent.gameObject.AddComponent<TweenScale>();
        tweenScale.from = Vector3.zero;
        tweenScale.to = Vector3.zero;
    }

    public void ShowFocus(bool isVisible) {
        focus.SetActive(isVisible);
    }

    public void ShowAngerNum(bool isVisible) {
        if (isVisible == true) {
            CancelInvoke("AngerNumBack");
            if (nuqiValue != null && nuqiValue.transform.parent != null) {
                nuqiValue.transform.parent.gameObject.SetActive(true);
            }
            
            tweenScale.from = Vector3.zero;
            tweenScale.to = Vector3.one;
            tweenScale.duration = SCALE_DURATION_IN;
            tweenScale.ResetToBeginning();                
            tweenScale.Play();
            
        } else {
            // Invoke looks the method up by name, so renaming AngerNumBack breaks the delayed
            // shrink; the label stays up for 0.5 seconds and then shrinks over 0.2.
            Invoke("AngerNumBack", SCALE_RESERVE);
        }
    }
    void AngerNumBack() {
        tweenScale.from = Vector3.one;
        tweenScale.to = Vector3.zero;
        tweenScale.duration = SCALE_DURATION_OUT;
        tweenScale.ResetToBeginning();                
        tweenScale.Play();
    }

    public void SetHero(COTK.Models.HeroUnitModel hero)
    {
        this.hero = hero;
        model.skill.Skill skill = hero.getMainSkill();
        
        // The cost popup starts hidden and appears only when the portrait is pressed.
        nuqiValue.transform.parent.gameObject.SetActive(false);
        if (skill != null) {
            this.nuqiValue.text = skill.getCost().ToString();
        }
        int prefabId = hero.getID();
        UCHeroResMap heroResMap = HeroHelper.GetHeroByMobID(prefabId);
        int heroId = prefabId;
        if (heroResMap != null) {
            heroId = heroResMap.HeroID;
        }
        // A new portrait object is loaded and parented on every call.
        GameObject heroItemObject = IconUtil.getInstance().LoadHeroIcon(heroId);
        RenderQueuePromoter.SetRendererQueue(heroItemObject.transform, 3100, 50);
        heroItemObject.transform.parent = transform;
        heroItemObject.transform.localPosition = Vector3.zero;
        heroItemObject.transform.localScale = Vector3.one;
        HeroHeadComponent com = heroItemObject.GetComponent<HeroHeadComponent>();
        
        HeroContainer container = HeroUtils.convertToHeroContainer(heroId, 0, 0, null, 0);
        container.Hero.Rank = hero.Data.Rank;
        List<HeroHeadComponent.HeroHeadPart> partList = new List<HeroHeadComponent.HeroHeadPart>();
        if (heroResMap != null) {
            partList.Add(HeroHeadComponent.HeroHeadPart.Background);
            partList.Add(HeroHeadComponent.HeroHeadPart.rarity);

            com.setHeadWithArgs(container, partList);
        } else {
            com.setHeadWithArgs(container, partList);
        }

        com.setClickListener(OnFrameClick);
        // A press on an unlit frame arms clickProtect; release always disarms it and starts hiding
        // the cost.
        com.setPressListener((object obj) =>
        {
            if (!isBright) {
                clickProtect = true;
            }
            ShowAngerNum(true);

        });
        com.setReleaseListener((object obj) =>
        {
            clickProtect = false;
            ShowAngerNum(false);
        });
        headCom = com;
        heroBar.setBarColor(false);

        // Any positive HP differs from -100, so the first Update redraws the bar; the frame starts
        // unlit, so clicks are ignored until BrightFrame(true).
        currentHP = -100;
        frame.SetActive(false);
        isBright = false;
        isDead = false;
    }

    public void BrightFrame( bool isBright)
    {
        if (this.isBright != isBright) {
            this.isBright = isBright;
            frame.SetActive(isBright);
        }
        
    }

    public void EnableLowBlood( bool isEnable)
    {
        if (lowBlood != null && isLowBloodEnable != isEnable) {
            isLowBloodEnable = isEnable;
            if (!isLowBloodEnable) {
                lowBlood.SetActive(false);
            }
        }
    }
    void OnFrameClick( object obj)
    {
        // Two gates apply: the press must not have begun on an unlit frame, and the frame must be
        // lit when the click arrives; the UIButtonTools call and log run whenever the first gate
        // alone is passed.
        if (!clickProtect) {
            UIButtonTools.onButtonClick();
            Debug.Log("click hero" + hero.getID() + handler);
            if (onClick != null && isBright) {
                onClick(handler);
                Debug.Log("handler " + handler );
            }
        }
    }

    public void SetAction( System.Action<int> onClick, int handler)
    {
        this.onClick = onClick;
        this.handler = handler;
    }

    void BloodUpdate( float bloodSize)
    {
        if (lowBlood == null) {
            return;
        }
        // Same window as the boss bar: a fraction strictly between 0 and 0.2, such as 0.15, shows
        // the warning if it is enabled.
        if (bloodSize > 0 && bloodSize < 0.2f) {
            lowBlood.SetActive(isLowBloodEnable);
        } else {
            lowBlood.SetActive(false);
        }
    }
	// Update is called once per frame
	void Update () {
        if (hero != null) {
            // Cooldown is shown as remaining time over total; a zero total or a negative remaining
            // time empties the fill, which also avoids dividing by zero.
            if (hero.TotalCDTime > 0 && hero.GetRestCDTime() >= 0) {
                CDFrame.fillAmount = hero.GetRestCDTime() / hero.TotalCDTime;
            } else {
                CDFrame.fillAmount = 0;
            }

            if (!isDead) {
                if (hero.getHP() <= 0) {
                    isDead = true;
                    // setBarSize(0) lets UIHeroBar hide itself once its trail runs out, so the
                    // revival branch below must make it visible again.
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
