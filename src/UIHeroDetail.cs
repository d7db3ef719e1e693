/*
 * Drives a hero portrait: it loads the hero's 3D model, runs its animation state machine and fills
 * in faction, name, rank colours, level, prime type and stars. The model loads asynchronously, and
 * its callback (InitState or InitState1) builds the state machine and sets isInit. Update does
 * nothing until isInit is set; after that it plays the show animation at random intervals and
 * cycles the name label through hints. When events are bound, game notifications re-run ApplyUI
 * for this hero or recompute the promote, advance and forge hints, and RefreshTips restarts the
 * name/hint cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using utils;
using model.hero;
using animation;
using model;
using modelFactory;
using CYMEZO.Game;

public class UIHeroDetail : MonoBehaviour
{
    public UISprite camp;
    public UISprite colorNameBack;
    public UISprite colorLevelBack;
    public UILabel nameLab;
    public GameObject[] starObjs;                //一星到五星星的obj
    public UILabel level;

    public GameObject collider;   //3D模型碰撞区
    public UISprite primeSprite;
    public GameObject uiRoot;

    protected HeroContainer container;
    protected GameObject heroModel3D;
    protected AnimationStateMachine stateMachine;
    protected COTK.Controllers.BaseAnimationStateAdapter animationStateAdapter;
    protected BaseAnimationState baseState;

    /// <summary>
    /// Indexed by Rank - 1 in ApplyUI, so Rank must be 1 to 9; for example rank 3 reads index 2 and
    /// gives the sprite "name_2".
    /// </summary>
    private static readonly string[] BGName = { "1", "2", "2", "4", "4", "6", "6", "8", "8" };
    private static readonly string lvName = "name_";
    private static readonly string camp_prefix = "camp_";

    protected bool showUI;
    private int layer;
    private bool isTurn;
    private HeroModelCreateDone onDone ;
    private BattleUnitState baseUnitState;
    private int uiDepth;
    private float size;
    private bool isAutoMove;
    private float minWaitTime = 5.0f;
    private float maxWaitTime = 10.0f;
    private float lastMoveTime;
    private float waitTimeToMove;
    /// <summary>
    /// Set once the model callback has built the state machine; while it is false, Update skips
    /// auto-show and hint cycling. OnHeroEvolve clears it while the model reloads.
    /// </summary>
    private bool isInit;
    private int renderQueue = 3000;
    private bool showEmptyStar;
    private bool bindEvent;
    /// <summary>
    /// The star row most recently activated by ApplyUI or ResetStars; RefreshTips and OnHeroEvolve
    /// call it without a null check.
    /// </summary>
    private UIHeroStars uiStar;

    private HeroConfig config;
    private bool allowFrameClick = true;

    private bool isTip = false;            //名字标签上面显示的是名字还是提示，如果是名字则为false，否则为true
    /// <summary>
    /// Used as a rotating queue: FadeIn takes the first hint and moves it to the back, so the hints
    /// repeat in order.
    /// </summary>
    private LinkedList<string> tips = new LinkedList<string>();          //提示列表，如适可提升、可提升、可锻造等提示，即使只有一条的时候也需要把这个当前的提示加入到列表中，其他情况类似
    private bool isFading;              //是否开始进入打字机模式
    private bool isReserving;           //是否进入停滞期，可以查看提示内容
    private static readonly float FADE_DURATION = 0.2f;                     //逐渐显示或者逐渐消失的持续时间
    private static readonly float RESERVE_DURATION = 2.0f;                  //提示停留时间
    private static readonly float NAME_RESERVE_DURATION = 5.0f;             //名字停留时间，因为就一条，所以时间长一点
    private float reserveBeiginTime;        //当前开始停滞时间
    private bool isFadingOut;           //是否正在淡出
    private float fadeOutBeiginTime;        //开始淡出的时间
    private bool isFadingIn;            //是否正在淡入
    private float fadeInBeiginTime;         //开始淡入的时间

    /// <summary>
    /// 英雄属性
    /// </summary>
    /// <param name="config"></param>
    /// <param name="layer"></param>
    /// <param name="size"></param>
    /// <param name="isTurn">翻转？</param>
    /// <param name="onDone"></param>
    /// <param name="baseUnitState"></param>
    /// <param name="isAutoMove"></param>
    /// <param name="minMoveTime"></param>
    /// <param name="maxMoveTime"></param>
    /// <param name="renderQueue"></param>
    public void setHero(HeroConfig config, 
        int layer = 0, 
        float size = 1.0f, 
        bool isTurn = false,
        HeroModelCreateDone onDone = null,
        BattleUnitState baseUnitState = BattleUnitState.IDLE,
        bool isAutoMove = false,
        float minMoveTime = 5.0f,
        float maxMoveTime = 10.0f,
        int renderQueue = 3000)
    {
        
        // This overload never shows the UI: InitState1 does not reactivate uiRoot, unlike
        // InitState.
        uiRoot.SetActive(false);
        this.config = config;
        this.layer = layer;
        this.isTurn = isTurn;
        this.onDone = onDone;
        this.baseUnitState = baseUnitState;
        this.size = size;
        this.isAutoMove = isAutoMove;
        minWaitTime = minMoveTime;
        maxWaitTime = maxMoveTime;
        this.renderQueue = renderQueue;
        // Builds a fresh container from the config's ID alone, so this path has no real owned hero
        // behind it.
        container = utils.HeroUtils.convertToHeroContainer(config.getID(), 0, 0, null, 0);
        container.getHero().setRoot(transform.parent);
        
        // The model loads asynchronously; the state machine and isInit are set only when
        // InitState1 runs.
        GeneralModelFactory.getInstance().create3DModel(transform.parent, config, size, new HeroModelCreateDone(InitState1), renderQueue);
    }

    /// <summary>
    /// Same as InitState, with two differences: it passes the config to the animation adapter, and
    /// any exception is logged instead of thrown. Because it never touches uiRoot, the UI stays
    /// hidden on this path.
    /// </summary>
    public void InitState1(GameObject heroObj)
    {
        try
        {
            SpinWithMouseCustom swmc = collider.GetComponent<SpinWithMouseCustom>();
            this.heroModel3D = heroObj;
            swmc.target = this.heroModel3D.transform;
            stateMachine = new AnimationStateMachine(heroModel3D.transform);
            // Holds the Init, getState and changeState order: the adapter must be initialised
            // before the base state is looked up and entered.
            animationStateAdapter = new COTK.Controllers.BaseAnimationStateAdapter(stateMachine, container.getHero(), null, 0.033333335f, config);
            //归位状态生成
            animationStateAdapter.Init(null);
            //基础状态
            baseState = animationStateAdapter.getState(baseUnitState);
            stateMachine.changeState(baseState);
            SetLayers.setLayer(heroObj.transform.parent, layer);
            if (isTurn)
            {
                // Turns the model's parent half a turn around its own up axis so the model faces
                // the other way.
                heroObj.transform.parent.RotateAround(heroObj.transform.parent.position,heroObj.transform.parent.up, 180f);
            }
            if (onDone != null)
            {
                onDone(heroObj);
            }
            isInit = true;
            // Starts the first auto-show countdown, a random wait between minWaitTime and
            // maxWaitTime.
            lastMoveTime = Time.time;
            waitTimeToMove = TimeRandomHelper.RandomTime(minWaitTime, maxWaitTime);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Callback for models created by the container overload of setHero and by OnHeroEvolve. It
    /// wires the spin collider to the model and enters the base animation state. It then applies
    /// the layer and optional turn and calls onDone, and only after that sets isInit and shows
    /// uiRoot when showUI was requested.
    /// </summary>
    public void InitState(GameObject heroObj)
    {
        SpinWithMouseCustom swmc = collider.GetComponent<SpinWithMouseCustom>();
        this.heroModel3D = heroObj;
        swmc.target = this.heroModel3D.transform;
        stateMachine = new AnimationStateMachine(heroModel3D.transform);
        animationStateAdapter = new COTK.Controllers.BaseAnimationStateAdapter(stateMachine, container.getHero(), null, 0.033333335f);
        //归位状态生成
        animationStateAdapter.Init(null);
        //基础状态
        baseState = animationStateAdapter.getState(baseUnitState);
        stateMachine.changeState(baseState);
        SetLayers.setLayer(heroObj.transform.parent, layer);
        if (isTurn)
        {
            heroObj.transform.parent.RotateAround(heroObj.transform.parent.position, heroObj.transform.parent.up, 180f);
        }
        if (onDone != null)
        {
            onDone(heroObj);
        }
        isInit = true;
        lastMoveTime = Time.time;
        waitTimeToMove = TimeRandomHelper.RandomTime(minWaitTime, maxWaitTime);
        if (showUI)
        {
            uiRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Main entry point. It stores the display options, optionally binds the notification handlers
    /// and fills the UI immediately. It then requests the 3D model, but only when the hero has a
    /// Mob; without one InitState never runs and uiRoot stays hidden.
    /// </summary>
    public void setHero(
        model.hero.HeroContainer container, int layer = 0,
        float size = 1.0f,
        bool showUI = true,
        int uiDepth = 0,
        bool isTurn = false,
        HeroModelCreateDone onDone = null,
        BattleUnitState baseUnitState = BattleUnitState.IDLE,
        bool isAutoMove = false,
        float minMoveTime = 5.0f,
        float maxMoveTime = 10.0f,
        bool showEmptyStar = false,
        bool bindEvent = false,
        int renderQueue = 3000)
    {
        this.container = container;

        Hero hero = container.Hero;
        
        this.showUI = showUI;
        this.uiDepth = uiDepth;
        this.layer = layer;
        this.isTurn = isTurn;
        this.onDone = onDone;
        this.baseUnitState = baseUnitState;
        this.size = size;
        this.isAutoMove = isAutoMove;
        this.minWaitTime = minMoveTime;
        this.maxWaitTime = maxMoveTime;
        this.showEmptyStar = showEmptyStar;
        this.bindEvent = bindEvent;
        this.renderQueue = renderQueue;

        this.container.getHero().setRoot(transform.parent);

        if (showUI)
        {
            if (bindEvent)
            {
                // Bind is matched by the Unbind in OnDestroy under the same showUI && bindEvent
                // condition.
                COTK.ClientNotifier.Instance().Bind(this);
            }

            // Adds the offset to the current depth, so calling this method twice on the same
            // object stacks the offset twice.
            UIWidget[] Widgets = transform.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget Widget in Widgets)
            {
                Widget.depth += this.uiDepth;
            }
            ApplyUI(hero);
            // Kept hidden until InitState activates it, so the labels never appear before the
            // model.
            uiRoot.SetActive(false);
        }
        else
        {
            uiRoot.SetActive(false);
        }
        MobSource mob=hero.Mob;

        if (mob != null)
        {
            // The model is looked up through the Mob's ModelID, not the hero's own ID.
            HeroConfig config = GameManager.getInstance().getConfig().getHeroConfig(mob.ModelID);
            GeneralModelFactory.getInstance().create3DModel(transform.parent, config, size, new HeroModelCreateDone(InitState), renderQueue);
        }
    }

    protected void ShowStars()
    {
    }

    /// <summary>
    /// 设置UI
    /// </summary>
    public void ApplyUI(Hero hero)
    {
        camp.spriteName = camp_prefix + hero.Data.FactionType.ToString().ToLower();
        nameLab.text = hero.Data.Name;
        colorNameBack.spriteName = "" + hero.Rank;
        // Rank must be at least 1 here and no more than BGName's length.
        colorLevelBack.spriteName = lvName + BGName[hero.Rank - 1];
        level.text = "" + hero.Level;
        if (hero.Mob != null)
            primeSprite.spriteName = hero.Mob.PrimeType.ToString();
        int total;
        
        if (showEmptyStar)
        {
            total = HeroHelper.GetHeroTotalStar(hero.Data);
        }
        else
        {
            total = hero.Data.StarLevel;
        }

        for (int i = 0; i < starObjs.Length; i++)
        {
            if (i == total - 1)
            {
                starObjs[i].SetActive(true);
                uiStar = starObjs[i].GetComponent<UIHeroStars>();
            }
            else
            {
                starObjs[i].SetActive(false);
            }
        }
        if (uiStar != null)
        {
            uiStar.SetStarNum(hero.Data.StarLevel);
        }
        if (bindEvent)
        {
            RefreshTips();
        }
    }

    /// <summary>
    /// 重新设置星星数量
    /// </summary>
    /// <param name="totalStar"></param>
    /// <param name="realStar"></param>
    public void ResetStars(int totalStar, int realStar)
    {
        if(uiStar!=null)
            uiStar.gameObject.SetActive(false);
        starObjs[totalStar - 1].SetActive(true);
        uiStar = starObjs[totalStar - 1].GetComponent<UIHeroStars>();
        uiStar.SetStarNum(realStar);
    }

    /// <summary>
    /// 获取星星
    /// </summary>
    /// <returns></returns>
    public UIHeroStars GetUIStar()
    {
        return uiStar;
    }

    /// <summary>
    /// 不允许框体被点击
    /// </summary>
    public void AllowFrameClick(bool allowFrameClick)
    {
        this.allowFrameClick = allowFrameClick;
    }

    /// <summary>
    /// 点击框体
    /// </summary>
    public void OnFrameClick()
    {
        if (allowFrameClick)
        {
            List<object> list = new List<object>();
            // Looks the hero up again from the local cache by UniqueID, so the window gets the
            // cached hero rather than this view's container.
            list.Add(HeroHelper.GetHero(LocalCache.Gamer, container.Hero.UniqueID));
            //要引导的信息
            list.Add(null);
            //传过去战斗的信息
            list.Add(null);
            list.Add(false);
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", list);
        }
        return;
    }

    /// <summary>
    /// 是否英雄可以进阶，判断依据：等级足够，英雄没有达到满级，并且进阶材料足够
    /// </summary>
    /// <returns></returns>
    private bool CheckCanAdvance()
    {
        bool result = false;
        //判断进阶条件，等级足够，英雄没有达到满级，并且进阶材料足够
        if (container.Hero != null && container.Hero.Data != null && container.Hero.Data.EvolveID > 0 && container.Hero.Level >= container.Hero.MaxLevel && Calculator.checkHeroEvoMaterial(container))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// 是否英雄可以提升
    /// </summary>
    /// <returns></returns>
    private bool CheckCanPromote()
    {
        bool result = false;
        //装备列表中，当前阶可以提升的装备列表
        List<RankEquip> availableList = container.Hero.Data.RankEquipList.FindAll(delegate(RankEquip r)
        {
            return r.Rank == container.Hero.Rank;
        });
        if (container.Hero != null && container.Hero.Data != null && container.Hero.EquipList.Count >= availableList.Count && availableList.Count > 0 && container.Hero.Rank < Calculation.Instance().GetHeroMaxRank(container.Hero.Data.StarLevel, LocalCache.Gamer.Level))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// 是否英雄有新锻造
    /// </summary>
    /// <returns></returns>
    private bool CheckHaveEquipment()
    {
        bool result = false;
        if (container.Hero != null && container.Hero.Data != null)
        {
            //装备列表中，当前阶可以提升的装备列表
            List<RankEquip> availableList = container.Hero.Data.RankEquipList.FindAll(delegate(RankEquip u)
            {
                return u.Rank == (container.Hero.Rank);
            });

            //skip owned equipment for each rank
            List<Item> equipList = container.Hero.EquipList;
            foreach (RankEquip rankEquip in availableList)
            {
                if (equipList.Find(delegate(Item u)
                {
                    return (u.ItemID == rankEquip.ItemID);
                }) == null)
                {
                    Item ownedEquip = ItemHelper.getItem(LocalCache.Gamer, rankEquip.ItemID);
                    if ((ownedEquip != null) && (LocalCache.Gamer.Level >= ownedEquip.Data.RequireLevel))
                    {
                        result = true;
                        break;
                    }
                    // Reached when the gamer does not own the item or is below its level; a
                    // throwaway item is created only to read its data and test forging.
                    Item newEquip = ItemHelper.createItem(rankEquip.ItemID, 1);
                    if (LocalCache.Gamer.Level >= newEquip.Data.RequireLevel
                        && ItemHelper.CheckForgeEquipment(newEquip))
                    {
                        result = true;
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 刷新提示列表
    /// </summary>
    private void RefreshTips()
    {
        tips = new LinkedList<string>();
        
        if (CheckCanPromote())
        {
            tips.AddLast(TxtConstants.TXT_CAN_PROMOTE);
        }
        
        if (CheckCanAdvance())
        {
            // Shows a star row one slot larger than the current level with only the real stars
            // filled, so the next star appears as the slot to gain.
            ResetStars(container.Hero.Data.StarLevel + 1, container.Hero.Data.StarLevel);
            uiStar.FadeAndShow(container.Hero.Data.StarLevel, true);
            tips.AddLast(TxtConstants.TXT_CAN_ADVANCE);
        }
        
        if (CheckHaveEquipment())
        {
            tips.AddLast(TxtConstants.TXT_NEW_EQUIPMENT);
        }
        
        nameLab.text = container.Hero.Data.Name;
        nameLab.color = Color.white;

        if (tips.Count > 0)
        {
            TweenAlpha tm = NameTween();
            tm.enabled = true;
            this.isFading = true;
            this.isReserving = true;
            this.reserveBeiginTime = Time.time;
            this.isTip = false;
        }
        else
        {
            // With no hints the tween is stopped and Update skips the cycle, leaving the white
            // name in place.
            NameTween().enabled = false;
            this.isFading = false;
        }
    }

    /// <summary>
    /// 开始淡出
    /// </summary>
    private void FadeOut()
    {
        TweenAlpha alpha = NameTween();

        alpha.from = 1.0f;
        alpha.to = 0.0f;
        alpha.duration = FADE_DURATION;
        alpha.ResetToBeginning();
        alpha.Play();
    }

    /// <summary>
    /// 开始淡入
    /// </summary>
    private void FadeIn()
    {
        if (isTip)
        {
            nameLab.text = container.Hero.Data.Name;
            nameLab.color = Color.white;
            isTip = false;
        }
        else if (tips.Count > 0)
        {
            string tip = tips.First.Value;
            tips.RemoveFirst();
            tips.AddLast(tip);
            isTip = true;
            nameLab.text = tip;
            nameLab.color = Color.yellow;
        }

        TweenAlpha alpha = NameTween();

        alpha.from = 0.0f;
        alpha.to = 1.0f;
        alpha.duration = FADE_DURATION;
        alpha.ResetToBeginning();
        alpha.Play();
    }

    /// <summary>
    /// 淡出淡入的Tween动画效果
    /// </summary>
    /// <returns></returns>
    private TweenAlpha NameTween()
    {
        TweenAlpha alpha = nameLab.gameObject.GetComponent<TweenAlpha>();
        if (alpha == null)
        {
            alpha = nameLab.gameObject.AddComponent<TweenAlpha>();
        }
        return alpha;
    }

    /// <summary>
    /// 英雄融合事件
    /// </summary>
    /// <param name="evt"></param>
    [COTK.Observer(COTK.NotifyType.HeroMerge)]
    public void OnHeroMerge(GameEvent evt)
    {
        // args[0] is expected to be a Hero, which is wrapped in a new container. If it is this
        // hero, the view takes the new container and redraws; otherwise only the hints are
        // recomputed.
        object[] args = evt.getArgs();
        HeroContainer destContainer = new HeroContainer((Hero)args[0]);
        if (container.Hero.UniqueID == destContainer.Hero.UniqueID)
        {
            this.container = destContainer;
            this.container.getHero().setRoot(this.transform.parent);
            ApplyUI(container.Hero);
        }
        else
        {
            RefreshTips();
        }
    }

    /// <summary>
    /// 英雄突破事件
    /// </summary>
    /// <param name="evt"></param>
    [COTK.Observer(COTK.NotifyType.HeroBrk)]
    public void OnHeroBrkThrough(GameEvent evt)
    {
        object[] args = evt.getArgs();
        HeroContainer destContainer = new HeroContainer((Hero)args[0]);
        if (container.Hero.UniqueID == destContainer.Hero.UniqueID)
        {
            this.container = destContainer;
            this.container.getHero().setRoot(this.transform.parent);
            ApplyUI(container.Hero);
        }
        else
        {
            RefreshTips();
        }
    }

    /// <summary>
    /// 英雄进阶事件
    /// </summary>
    /// <param name="evt"></param>
    [COTK.Observer(COTK.NotifyType.HeroEvolve)]
    public void OnHeroEvolve(GameEvent evt)
    {
        object[] args = evt.getArgs();
        HeroContainer destContainer = new HeroContainer((Hero)args[0]);
        if (container.Hero.UniqueID == destContainer.Hero.UniqueID)
        {
            this.container = destContainer;
            this.container.getHero().setRoot(this.transform.parent);
            ApplyUI(container.Hero);
            // Plays the star animation toward the new star level, one step below it, using the row
            // ApplyUI just selected.
            uiStar.FadeAndShow(container.Hero.Data.StarLevel - 1, false);
            // The old model is destroyed before a new one is created. Clearing isInit pauses
            // Update until InitState runs for the new model.
            GameObject.Destroy(heroModel3D);
            MobSource mob = container.Hero.Mob;
            if (mob != null)
            {
                HeroConfig config = GameManager.getInstance().getConfig().getHeroConfig(mob.ModelID);
                GeneralModelFactory.getInstance().create3DModel(transform.parent, config, size, new HeroModelCreateDone(InitState), renderQueue);
            }
            this.isInit = false;
        }
        else
        {
            RefreshTips();
        }
    }


    /// <summary>
    /// 英雄提升事件
    /// </summary>
    /// <param name="evt"></param>
    [COTK.Observer(COTK.NotifyType.HeroUpgradeRank)]
    public void OnHeroUpgradeRank(GameEvent evt)
    {
        object[] args = evt.getArgs();
        // Unlike the other hero events, args[0] is cast directly to a HeroContainer and used as
        // is.
        HeroContainer destContainer = (HeroContainer)args[0];
        if (container.Hero.UniqueID == destContainer.Hero.UniqueID)
        {
            this.container = destContainer;
            this.container.getHero().setRoot(this.transform.parent);
            ApplyUI(container.Hero);
        }
        else
        {
            RefreshTips();
        }
    }

    /// <summary>
    /// Replaces the idle state that GoBackToBase returns to. The state machine switches only if the
    /// adapter has a state for the value, but baseState is overwritten either way.
    /// </summary>
    public void ChangeBaseState(BattleUnitState baseUnitState)
    {
        this.baseUnitState = baseUnitState;
        this.baseState = animationStateAdapter.getState(baseUnitState);
        if (baseState != null)
        {
            stateMachine.changeState(baseState);
        }
    }

    [COTK.Observer(COTK.NotifyType.ItemListUpdate)]
    public void OnListUpdate(GameEvent evt)
    {
        RefreshTips();
    }

    [COTK.Observer(COTK.NotifyType.ItemSell)]
    public void OnItemSell(GameEvent evt)
    {
        RefreshTips();
    }

    [COTK.Observer(COTK.NotifyType.ItemEquip)]
    public void OnItemEquip(GameEvent evt)
    {
        RefreshTips();
    }

    [COTK.Observer(COTK.NotifyType.ItemForge)]
    public void OnItemForge(GameEvent evt)
    {
        RefreshTips();
    }

    [COTK.Observer(COTK.NotifyType.GamerGainExp)]
    public void OnGainExp(GameEvent evt)
    {
        // Only gains with a positive amount trigger a hint refresh.
        int exp = (int)evt.getArgs()[0];
        if (exp > 0)
        {
            RefreshTips();
        }
    }

    [COTK.Observer(COTK.NotifyType.HeroAdd)]
    public void OnHeroAdd(GameEvent evt)
    {
        RefreshTips();
    }
    
    [COTK.Observer(COTK.NotifyType.HeroSell)]
    public void OnHeroSell(GameEvent evt)
    {
        RefreshTips();
    }


    /// <summary>
    /// Plays the given state once and then returns to the base state. The return handler is
    /// attached to the state's last turn, and the auto-show timer restarts.
    /// </summary>
    public void ForceChangeState(BattleUnitState baseUnitState)
    {
        BaseAnimationState state = animationStateAdapter.getState(baseUnitState);
        if (state != null)
        {
            state.addTurnLogic(state.getTotalTurn() - 1, new ITurnHandler(GoBackToBase));
            stateMachine.changeState(state);
            lastMoveTime = Time.time;
            waitTimeToMove = TimeRandomHelper.RandomTime(minWaitTime, maxWaitTime);
        }
        else
        {
            Debug.LogError("null");
        }
    }

    /// <summary>
    /// Plays the SHOW animation only while the model is in its base state, so clicking during a
    /// running animation does nothing. The handler on the last turn returns it to base, and the
    /// auto-show timer restarts.
    /// </summary>
    public void OnClick() {

        if (heroModel3D != null && stateMachine.getCurrentState() == baseState)
        {
            BaseAnimationState shoState = animationStateAdapter.getState(BattleUnitState.SHOW);
            if (shoState != null)
            {
                shoState.addTurnLogic(shoState.getTotalTurn() - 1, new ITurnHandler(GoBackToBase));
                stateMachine.changeState(shoState);
                lastMoveTime = Time.time;
                waitTimeToMove = TimeRandomHelper.RandomTime(minWaitTime, maxWaitTime);
            }
            else
            {
                Debug.LogError("nulllll");
            }
        }
    }

    private void GoBackToBase() {
        stateMachine.changeState(baseState);
    }

    void Update()
    {
        if (isInit)
        {
            if (isAutoMove)
            {
                if (Time.time - lastMoveTime > waitTimeToMove)
                {
                    // OnClick resets lastMoveTime only when it actually starts SHOW. If the model
                    // is not in its base state, this fires every frame until it is.
                    OnClick();
                }
            }

            // Each hint cycle goes through three phases in a loop. Reserve holds for 5 s on the
            // name or 2 s on a hint, then starts a fade-out. After 0.2 s, FadeIn swaps the text
            // and fades back in, and after another 0.2 s the next reserve begins.
            if (isFading)
            {
                if (isReserving)
                {
                    float time = 0.0f;
                    if (isTip)
                    {
                        time = RESERVE_DURATION;
                    }
                    else
                    {
                        time = NAME_RESERVE_DURATION;
                    }
                    if (Time.time - reserveBeiginTime > time)
                    {
                        isReserving = false;
                        FadeOut();
                        isFadingOut = true;
                        fadeOutBeiginTime = Time.time;
                    }
                }

                if (isFadingOut && Time.time - fadeOutBeiginTime > FADE_DURATION)
                {
                    isFadingOut = false;
                    FadeIn();
                    isFadingIn = true;
                    fadeInBeiginTime = Time.time;
                }

                if (isFadingIn && Time.time - fadeInBeiginTime > FADE_DURATION)
                {
                    isFadingIn = false;
                    isReserving = true;
                    reserveBeiginTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Advances the animation state machine once per physics step rather than per rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        if (stateMachine != null)
        {
            stateMachine.act();
        }
    }

    void OnDestroy() 
    {
        if (showUI && bindEvent) 
        {
            COTK.ClientNotifier.Instance().Unbind(this);
        }
    }
}
