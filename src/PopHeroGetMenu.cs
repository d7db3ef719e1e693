/*
 * Reveals recruited heroes one after another, then shows OK and Again buttons with the price of
 * another draw. ShowList creates a pooled head for each item at scale zero. Invoke then chains
 * Next and Pat, and each Pat pops one head into view. Rare heroes get a shine, and if a showcase
 * callback is registered they are handed to it along with Pat, which resumes the chain. After the
 * last head, the buttons appear and the cost is refreshed every second. On close, the added tweens
 * and shines are removed and the heads go back to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using utils;
using model;
using model.hero;
using ui;

public class PopHeroGetMenu : UIComponent
{
    public UIPanel root;
    public UILabel titleLab;
    public UIGrid grid;
    public UILabel cost;
    public UISprite costIcon;
    public UISprite couponIcon;
    public Transform btnAgainRoot;
    public Transform btnOKRoot;

    protected OnEvent buttonAgainClick;
    protected OnEvent buttonCloseClick;
    protected OnEvent onGachaShowClick;
	
	/// <summary>
	/// Must be set through SetGacha before the reveal ends, because InitBtn reads it.
	/// </summary>
	private Gacha gacha;

    private List<GameObject> objs = new List<GameObject>();
    private List<GameObject> shineObjs = new List<GameObject>();
    private List<Item> items = new List<Item>();

    /// <summary>
    /// windex is the index of the next head to reveal. isPlaying stays true until every head has
    /// been shown, and OK and Again are ignored while it is true.
    /// </summary>
    private int windex;
    private bool isPlaying;

    private bool isInitBtn;

    private float lastTime;

    /// <summary>
    /// One reveal step lasts OUT_DURATION + WAIT_DURATION, which is 0.2 s.
    /// </summary>
    private static readonly float WAIT_DURATION = 0.05f;
    private static readonly float OUT_DURATION = 0.15f;
    private static readonly string SHINE_PATH = "prefabs/shine";
	
	public override void open()
	{
		ui.UIPopManager.getInstence ().pushWindows (root);
		base.open ();
	}

    public override void onOpenComplete()
    {
        BtnVisible(false);
        base.onOpenComplete();
    }

    public void registAgainClick(OnEvent buttonAgainClick)
    {
        this.buttonAgainClick = buttonAgainClick;
    }

    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }
    
    public void SetGacha(Gacha gacha)
    {
    	this.gacha = gacha;
    }
    
    public void registGachaShowClick(OnEvent onGachaShowClick)
    {
    	this.onGachaShowClick = onGachaShowClick;
    }
	
	/// <summary>
	/// Pat added TweenScale components and Apply may have enlarged levelInfo. Both are undone here,
	/// so heads reused from the pool look plain.
	/// </summary>
	public override void onCloseComplete()
	{
		foreach (var o in shineObjs)
        {
            Destroy(o);
        }
        foreach (var o in objs)
        {
            var tss = o.GetComponents<TweenScale>();
            foreach (TweenScale ts in tss)
            {
                Destroy(ts);
            }
            o.GetComponent<HeroHeadComponent>().levelInfo.localScale = Vector3.one;
            ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(o);
        }
        objs.Clear();
        items.Clear();
        shineObjs.Clear();

		ui.UIPopManager.getInstence ().popWindows (root);
		base.onCloseComplete();
	}

    /// <summary>
    /// Again stays hidden while no Again callback is registered, whatever isVisible is.
    /// </summary>
    private void BtnVisible(bool isVisible)
    {
        btnOKRoot.gameObject.SetActive(isVisible);
        if (buttonAgainClick == null)
        {
            btnAgainRoot.gameObject.SetActive(false);
        }
        else
        {
            btnAgainRoot.gameObject.SetActive(isVisible);
        }
    }

    /// <summary>
    /// A single item is placed at the origin of the grid's parent, outside the grid layout. Several
    /// items are laid out by the grid. An empty list goes straight to showing the buttons once the
    /// first Next runs.
    /// </summary>
    public void ShowList(List<Item> heros)
    {
        BtnVisible(false);
        if (heros.Count == 1)
        {
            Item itemSource = heros[0];
            Apply(itemSource, 0);
            objs[0].transform.parent = grid.transform.parent;
            objs[0].transform.localPosition = Vector3.zero;
        }
        else
        {
            int index = 0;
            foreach (var itemSource in heros)
            {
                Apply(itemSource, index);
                index ++;
            }
            grid.Reposition();
        }

        windex = 0;
        isPlaying = true;
        Invoke("Next", OUT_DURATION + WAIT_DURATION);
    }

    private void Apply(Item item, int index = 0)
    {
        // If the item has no data, the hero ID falls back to 1.
        int newHeroId = 1;
        if (item.Data != null)
        {
            newHeroId = item.Data.HeroID;
            if (! ItemHelper.IsHeroType(item))
            {
                Debug.LogError(item.ItemID + " itemSource not hero");
            }
        }
        else
        {
            Debug.LogError(item.ItemID + " itemSource not found");
        }
        
        var tmp1 = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(grid.gameObject, string.Empty);
        var go = tmp1.gameObject;
        go.name = "hero" + index.ToString();
        go.transform.localPosition = Vector3.zero;
        HeroHeadComponent tmp = go.GetComponent<HeroHeadComponent>();
        HeroContainer tmpHeroContainer = HeroUtils.convertToHeroContainer(newHeroId,0,0,null,item.ItemID);
        tmp.setHero(tmpHeroContainer);
        
        // Items that are not heroes show their item ID as the name. Fragments show their count, so
        // 5 shows as "x5", with the label at 1.5 times its size.
        if(!ItemHelper.IsHeroType(item)){
	        tmp.nameInfo.GetComponent<UILabel>().text = item.ItemID + string.Empty;	
		}
        if(item.Data != null && item.Data.Type == ItemType.HeroFragment){
	        tmp.levelInfo.GetComponent<UILabel>().text = "x"+item.Number;
	        tmp.levelInfo.localScale = Vector3.one*1.5f;
		}

        // Each head starts invisible at scale zero until Pat reveals it.
        go.transform.localScale = Vector3.zero;

        if (CheckShowHero(item))
        {
            var shine = TransformUtil.getInstance().loadTransform(SHINE_PATH).gameObject;
            shine.transform.parent = go.transform;
            shine.transform.localPosition = Vector3.zero;
            shine.transform.localScale = Vector3.one;
            shineObjs.Add(shine);
        }

        objs.Add(go);
        items.Add(item);
    }

    /// <summary>
    /// True only for Hero00 items whose hero is of type Heroes and has a star level of at least 3
    /// or a total star of at least 4.
    /// </summary>
    private bool CheckShowHero(Item item)
    {
        if (item.Data != null && item.Data.Type == ItemType.Hero00)
        {
            var heroContainer = HeroUtils.convertToHeroContainer(item.Data.HeroID, 0, 0, null, item.ItemID);
            if (heroContainer.Hero.Data.Type == HeroType.Heroes)
            {
                if (heroContainer.Hero.Data.StarLevel >= 3
				 || HeroHelper.GetHeroTotalStar(heroContainer.Hero.Data) >= 4)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void Next()
    {
        if (objs != null && objs.Count > windex)
        {
            // Rare heroes go to the showcase callback with the list [heroID, Pat]. The chain
            // continues only when the callback invokes Pat. Until then isPlaying stays true and OK
            // and Again are ignored.
            if (! CheckShowHero(items[windex]))
            {
	            AudioManager.getInstance().PlaySound(AudioConstants.SOUND_GAINMONEY, false);
                Pat();
            }
            else if (onGachaShowClick != null)
            {
                var ps = new List<object>();
                int heroID = items[windex].Data.HeroID;
                ps.Add(heroID);
                ps.Add(new Action(Pat));
                onGachaShowClick(ps);
            }
            else
            {
	            AudioManager.getInstance().PlaySound(AudioConstants.SOUND_GAINMONEY, false);
                Pat();
            }
        }
        else
        {
            // Once every head has been revealed, the buttons appear and isInitBtn turns on the
            // once-per-second cost refresh in Update.
            isPlaying = false;
            BtnVisible(true);
            InitBtn();
            isInitBtn = true;
        }
    }

    /// <summary>
    /// For gacha ID 2, a coupon count of 3 or more shows "1/3" with the coupon icon. Otherwise the
    /// cost icon uses the sprite named after the cost type, with the cost of one draw.
    /// </summary>
    private void InitBtn()
    {
        Item coupon = ItemHelper.getGachaCoupon(LocalCache.Gamer);
        if (gacha.GachaID == 2 && coupon != null && coupon.Number >= 1)
        {
            costIcon.gameObject.SetActive(false);
            couponIcon.gameObject.SetActive(true);
            cost.text = "1/" + coupon.Number;
        }
        else
        {
            costIcon.gameObject.SetActive(true);
            couponIcon.gameObject.SetActive(false);
            costIcon.spriteName = gacha.Data.CostType.ToString();
            cost.text = GamerHelper.GetRealCost(gacha, 1).ToString() + string.Empty;
        }
    }

    void Update()
    {
        if (isInitBtn)
        {
            // lastTime starts at 0, so the first Update after the reveal refreshes right away.
            if (Time.time - lastTime >= 1.0f)
            {
                InitBtn();
                lastTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Pops the current head in, scaling from 2.5 down to 1 over OUT_DURATION. It then moves on and
    /// schedules the next step.
    /// </summary>
    public void Pat()
    {
        var go = objs[windex];
        TweenScale ts = go.AddComponent<TweenScale>();
        ts.from = Vector3.one*2.5f;
        ts.to = Vector3.one;
        ts.duration = OUT_DURATION;
        ts.method = UITweener.Method.EaseIn;
        ts.ResetToBeginning();
        ts.Play();

        windex++;
        Invoke("Next", OUT_DURATION + WAIT_DURATION);
    }

    public void OK()
    {
        if (!isPlaying)
        {
            if (!isOpenedUI())
            {
                return;
            }

            UIButtonTools.onButtonClick();

            if (buttonCloseClick != null)
            {
                buttonCloseClick(null);
            }
            Debug.Log("onCloseClick");
        }
    }

    /// <summary>
    /// Fires only when an Again callback is registered, and calls the close callback before it.
    /// Without an Again callback, a tap only plays the sound.
    /// </summary>
    public void Again()
    {
        if (!isPlaying)
        {
            if (!isOpenedUI())
            {
                return;
            }

            UIButtonTools.onButtonClick();

            if (buttonAgainClick != null)
            {
                if (buttonCloseClick != null)
                {
                    buttonCloseClick(null);
                }
                buttonAgainClick(null);
            }
            Debug.Log("onCloseClick");
        }
    }
}
