/*
 * Drives the battle HUD: a fury gauge whose mask slides to match the current fury ratio, a row of
 * hero portraits that light up when each hero's main skill can be cast, and the arena overlay with
 * its counters, banners and auto-battle toggle. The end-of-battle screens, the resource icon and
 * the defeat dialog are also here. SkillBar reads fury from its FuryRecorder and polls one hero
 * per check in Update, so portrait highlights catch up over several frames rather than at once.
 * SetResponse must come before SetBattleUnit, which builds the portraits; most other SkillBar
 * methods index the hero arrays it fills. Several widgets share a pattern of a flag plus a counter
 * so that overlapping Invoke timers only play the closing tween once.
 */
using System;
using System.Collections.Generic;
using COTK.Game;
using COTK.Helpers;
using COTK.Models;
using efx;
using UnityEngine;
using utils;
using CYMEZO.Game;
using model;
using model.hero;
using model.fury;
using COTK.Utils;


/// <summary>
/// Fury gauge plus skill-ready hero heads. Start must run before any fury effect or ball click,
/// because it creates the tweens those methods reuse.
/// </summary>
public class SkillBar : UIComponent {
    /// <summary>
    /// Update counts frames up to this value and does one readiness check on the frame after it is
    /// exceeded. That means one hero is checked every 4 frames, so with 3 heroes each portrait is
    /// refreshed about every 12 frames.
    /// </summary>
    private static readonly int FIXED_TURNS = 3;
    /// <summary>
    /// Gauge mask y at full fury. Together with EDGE_MIN it spans 0.215 units, and furySize 0..1 is
    /// mapped linearly onto that span.
    /// </summary>
    private static readonly float EDGE_MAX = 95f / 1000f;
    private static readonly float EDGE_MIN = -120f / 1000;
    private static readonly float SHIFT_DURATION = 0.2f;
    private static readonly float SCALE_DURATION = 0.1f;
    private static readonly float LARGE_SCALE = 1.5f;
    private static readonly float ANGER_JUMP_DURATION = 0.3f;

    /// <summary>
    /// Anchor slots for an odd hero count (5) and an even hero count (4). SetBattleUnit centres the
    /// portraits inside whichever array matches the parity of the hero count.
    /// </summary>
    public GameObject[] oddpoints = new GameObject[5];
    public GameObject[] evenpoints = new GameObject[4];

    public Transform skillBallTrans;
    public FuryRecorder furyRecorder;
    /// <summary>
    /// Seconds the gauge takes to glide from its previous size to a new target.
    /// </summary>
    private float TIME_TO_TARGET = 1f;
    public UILabel furyValue;
    public Transform edgeMask;

    public GameObject fullFX;

    private Action<int> skillRelease;

    private bool _enable = true;
    private HeroUnitModel[] heroes;
    private HeroUnitModel focusHero;
    private UISkillHeroHead[] heroUIs;
    /// <summary>
    /// Ready flag per hero slot, capped at five entries. SetCDEnable writes it and GetCDEnable
    /// exposes the live array.
    /// </summary>
    private bool[] cdEnable = new bool[5];
    private Action<int> onClick;

    /// <summary>
    /// While false, readiness is still recorded in cdEnable, but portrait frames are not lit.
    /// </summary>
    private bool _frameVisible = true; //技能是否能释放时出现表示可使用的外框

    private int checkIdx;
    private int currentTurn;

    /// <summary>
    /// currentFurySize is the target ratio, furySize is the ratio drawn this frame, and origin_len
    /// is where the current glide started.
    /// </summary>
    private float currentFurySize;
    private float furySize; //0~1
    private float lastUpTIme;
    private float origin_len;

    private bool _init;

    private bool isFuryFull;

    /// <summary>
    /// Offset handed to the rising fury-number effect.
    /// </summary>
    private readonly Vector3 shiftPos = new Vector3(0, 0.3f, 0);
    protected override void Start() {
        fullFX.SetActive(false);
        // The label's rest position is captured once here. The ball-click tweens shift it 85 units
        // up from this point and back.
        furyValueOriginPos = furyValue.transform.localPosition;
        furyValueTargetPos = furyValueOriginPos + new Vector3(0, 85, 0);

        // One TweenPosition and one TweenScale are added to the label here and then retargeted on
        // every use. That way repeated clicks or fury gains restart the same tween rather than
        // stacking new components.
        tweenPos = furyValue.gameObject.AddComponent<TweenPosition>();
        tweenPos.from = furyValueOriginPos;
        tweenPos.to = furyValueOriginPos;

        tweenScale = furyValue.gameObject.AddComponent<TweenScale>();
        tweenScale.from = Vector3.one;
        tweenScale.to = Vector3.one;

        jumpAngers = new LinkedList<int>();
        isJumping = false;

        uiCamera = GameObject.FindWithTag(TagConstants.UICAM_TAG).GetComponent<UICamera>();
    }
    private Vector3 furyValueOriginPos;
    private Vector3 furyValueTargetPos;
    private TweenPosition tweenPos;
    private TweenScale tweenScale;

    /// <summary>
    /// outed is true when the fury text is at normal scale. waitCount counts zoom-ins that arrived
    /// while an earlier one was still pending.
    /// </summary>
    private bool outed = true;
    private int waitCount;

    /// <summary>
    /// Pressing the fury ball raises the fury label over 0.2 s and shows each hero's skill cost.
    /// heroes must already be set by SetBattleUnit.
    /// </summary>
    public void OnBallClick() {
        tweenPos.from = furyValueOriginPos;
        tweenPos.to = furyValueTargetPos;
        tweenPos.duration = SHIFT_DURATION;
        tweenPos.ResetToBeginning();
        tweenPos.Play();

        for (int i = 0; i < heroes.Length; i++) {
            heroUIs[i].ShowAngerNum(true);
        }
    }

    /// <summary>
    /// Mirror of OnBallClick: slides the label back to its rest position and hides the cost
    /// numbers.
    /// </summary>
    public void OnBallRelease() {
        tweenPos.from = furyValueTargetPos;
        tweenPos.to = furyValueOriginPos;
        tweenPos.duration = SHIFT_DURATION;
        tweenPos.ResetToBeginning();
        tweenPos.Play();

        for (int i = 0; i < heroes.Length; i++) {
            heroUIs[i].ShowAngerNum(false);
        }
    }

    /// <summary>
    /// Disabling clears every ready flag and frame at once. Enabling does not relight anything
    /// directly; the round-robin in Update restores the flags hero by hero. The low-blood hint
    /// follows the same switch.
    /// </summary>
    public void SetEnable(bool enable) {
        _enable = enable;
        for (int i = 0; i < heroes.Length; i++) {
            if (!enable) {
                SetCDEnable(i, enable);
            }
            //显示低血量提示
            heroUIs[i].EnableLowBlood(_enable);
        }
    }

    /// <summary>
    /// Turning focus off only removes the highlight from focusHero. Turning it on re-reads the
    /// selector's current hero, but only when a selector is set and enabled.
    /// </summary>
    public void SetFocusEnable(bool enable) {
        if (!enable) {
            if (focusHero != null) {
                FocusCurrentHero(false);
            }
        }
        else {
            if (selector != null && selector.IsEnable()) {
                focusHero = selector.getCurrentModel();
                FocusCurrentHero(true);
            }
        }
    }

    private void FocusCurrentHero(bool visible) {
        UISkillHeroHead current = getHeroUI(focusHero);
        if (current != null) {
            current.ShowFocus(visible);
        }
    }

    /// <summary>
    /// FIFO of fury deltas waiting to be shown as rising numbers, released one at a time by Update.
    /// isJumping and jumpBeginTime space them ANGER_JUMP_DURATION apart.
    /// </summary>
    LinkedList<int> jumpAngers;
    private bool isJumping;
    private float jumpBeginTime;

    // 怒气回复显示+~:
    public void AddFuryWithEfx(int anger) {
        jumpAngers.AddLast(anger);
        if (!outed) {
            this.waitCount++;
        }
        furyRecorder.addFury(anger);
        tweenScale.from = Vector3.one;
        tweenScale.to = Vector3.one * LARGE_SCALE;
        tweenScale.duration = SCALE_DURATION;
        tweenScale.ResetToBeginning();
        tweenScale.Play();
        outed = false;
        Invoke("FuryTextZommOut", SCALE_DURATION);
    }

    /// <summary>
    /// Each scheduled call either consumes one pending wait or, when none remain, shrinks the
    /// label. Example: two gains 0.05 s apart give waitCount 1; the first call drops it to 0 and
    /// the second call shrinks the text.
    /// </summary>
    private void FuryTextZommOut() {
        if (waitCount == 0) {
            outed = true;
            tweenScale.from = Vector3.one * LARGE_SCALE;
            tweenScale.to = Vector3.one;
            tweenScale.duration = SCALE_DURATION;
            tweenScale.ResetToBeginning();
            tweenScale.Play();
        }
        else {
            this.waitCount--;
        }
    }

    Transform target_trans;
    UICamera uiCamera;

    // 怒气变化 写2处:战斗前初始,战斗中
    public void OnFuryChanged() {
        float newSize = ((float)furyRecorder.getCurrentFury()) / furyRecorder.getMaxFury();
        currentFurySize = newSize;
        lastUpTIme = Time.time;
        origin_len = furySize;
        furyValue.text = furyRecorder.getCurrentFury().ToString();

        // Add Green FullFX
        if (!isFuryFull && furyRecorder.getCurrentFury() == furyRecorder.getMaxFury()) {
            fullFX.SetActive(true);
            isFuryFull = true;
        }

        // Remove Green FullFX
        if (isFuryFull && furyRecorder.getCurrentFury() < furyRecorder.getMaxFury()) {
            fullFX.SetActive(false);
            isFuryFull = false;
        }
    }

    protected override void Update() {
        // 怒气队列处理
        if (isJumping) {
            if (Time.time - jumpBeginTime > ANGER_JUMP_DURATION) {
                isJumping = false;
            }
        } else if (jumpAngers.Count > 0) {
            int anger = jumpAngers.First.Value;
            jumpAngers.RemoveFirst();
            isJumping = true;
            jumpBeginTime = Time.time;

            // The label's UI-camera position is turned into a screen point and then into a
            // main-camera world point. It is pushed 8 units along the main camera's forward
            // direction, so the number rises in the 3D scene over the label.
            Vector3 screen_pos = uiCamera.camera.WorldToScreenPoint(furyValue.transform.position);
            Vector3 world_pos = Camera.main.ScreenToWorldPoint(screen_pos);
            target_trans = new GameObject().transform;
            target_trans.position = world_pos;
            target_trans.Translate(Camera.main.transform.forward * 8.0f);

            // Positive gains rise in yellow; zero or negative deltas in black.
            Color color = Color.black;
            if (anger > 0) color = Color.yellow;

            GameManager.getInstance().getEfxManager().addEffect(
                new ColorContentRiseEffect(target_trans, anger, color, shiftPos, false, 4.4f, 2.0f, false));
        }

        // Linear glide over TIME_TO_TARGET. Example: going from 0.2 to 0.6, half a second in gives
        // 0.2 + 0.4 * 0.5 = 0.4. The mask y is then -0.12 + 0.215 * 0.4 = -0.034. After a full
        // second the size snaps to the target and the glide stops.
        if (currentFurySize != furySize) {
            if (Time.time - lastUpTIme > TIME_TO_TARGET) {
                furySize = currentFurySize;
                edgeMask.localPosition = new Vector3(0, EDGE_MIN + (EDGE_MAX - EDGE_MIN) * furySize, 0);
            }
            else {
                float time = Time.time - lastUpTIme;
                float len = (currentFurySize - origin_len) * time / TIME_TO_TARGET;
                furySize = origin_len + len;
                edgeMask.localPosition = new Vector3(0, EDGE_MIN + (EDGE_MAX - EDGE_MIN) * furySize, 0);

            }
        }

        if (_enable) {
            if (currentTurn > FIXED_TURNS) {
                if (heroes != null && heroes.Length > 0) {
                    //轮询检查技能是否可释放: cd不为0 或者 怒气不够 为禁用状态
                    currentTurn = 0;
                    // Wraps the index so the heroes are polled in turn.
                    checkIdx = checkIdx % heroes.Length;
                    // Keeps the focus highlight on the selector's current hero by moving it when
                    // the selection changes.
                    if (selector != null && selector.IsEnable()) {
                        if (focusHero == null) {
                            focusHero = selector.getCurrentModel();
                            FocusCurrentHero(true);
                        }
                        else if (selector.getCurrentModel() != focusHero) {
                            FocusCurrentHero(false);
                            focusHero = selector.getCurrentModel();
                            FocusCurrentHero(true);
                        }
                    }

                    // A hero is ready only if the hero and its controller are active, it has a
                    // skill cost, current fury covers that cost, it has a main skill with no
                    // cooldown left, that skill can affect something, and all of the skill's
                    // triggers pass. Failing any one of these unlights that slot.
                    if (heroes[checkIdx] != null &&
                        heroes[checkIdx].getController().isActive() &&
                        heroes[checkIdx].getSkillCost() != null &&
                        furyRecorder.getCurrentFury() >= heroes[checkIdx].getSkillCost().Value &&
                        heroes[checkIdx].getMainSkill() != null &&
                        heroes[checkIdx].isActive() &&
                        heroes[checkIdx].GetRestCDTime() <= 0 &&
                        heroes[checkIdx].getMainSkill().canAffect() &&
                        SkillHelper.IsTriggerAllPassed(heroes[checkIdx].getMainSkill())) {
                        SetCDEnable(checkIdx, true);
                    }
                    else {
                        SetCDEnable(checkIdx, false);
                    }
                    checkIdx++;
                }
            }
            currentTurn++;
        }
    }

    /// <summary>
    /// Finds the portrait built for a model by matching array positions. It returns null, and logs
    /// an error, when the two arrays differ in length, including before SetBattleUnit.
    /// </summary>
    private UISkillHeroHead getHeroUI(HeroUnitModel model) {
        if (heroes != null && heroes.Length == heroUIs.Length) {
            for (int i = 0; i < heroes.Length; i++) {
                if (heroes[i] == model) {
                    return heroUIs[i];
                }
            }
            return null;
        }
        Debug.LogError(" no heroes");
        return null;
    }

    /// <summary>
    /// Showing frames lights each portrait, up to five, from its stored ready flag. Later polling
    /// passes keep each one current through SetCDEnable, because _frameVisible is now true. Hiding
    /// frames unlights all of them.
    /// </summary>
    public void SetBrightVisible(bool frameVisible) {
        _frameVisible = frameVisible;
        if (_frameVisible) {
            for (int i = Mathf.Min(heroUIs.Length, cdEnable.Length), j = 0; j < i; j++) {
                heroUIs[j].BrightFrame(cdEnable[j]);
            }
        }
        else {
            for (int i = 0; i < heroUIs.Length; i++) {
                heroUIs[i].BrightFrame(false);
            }
        }
    }

    /// <summary>
    /// The flag is stored even while frames are hidden, so GetCDEnable reflects readiness
    /// regardless of frame visibility.
    /// </summary>
    public void SetCDEnable(int idx, bool enable) {
        if (heroUIs[idx] != null && _frameVisible) {
            heroUIs[idx].BrightFrame(enable);
        }

        cdEnable[idx] = enable;
    }

    /// <summary>
    /// Returns the field itself, so callers see later updates and can write into it.
    /// </summary>
    public bool[] GetCDEnable() {
        return cdEnable;
    }

    /// <summary>
    /// The click handler is only attached to portraits created after this call.
    /// </summary>
    public void SetResponse(Action<int> onClick) {
        this.onClick = onClick;
    }

    #region fury.ISkillSelector

    private ISkillSelector selector;
    public void SetSelector(ISkillSelector selector) {
        this.selector = selector;
    }
    #endregion
    /// <summary>
    /// Snaps the gauge to the current fury with no glide. It then instantiates one head prefab per
    /// hero under the anchor slots.
    /// </summary>
    public void SetBattleUnit(HeroUnitModel[] heroes) {
        if (furyRecorder != null) {
            float size = ((float)furyRecorder.getCurrentFury()) / furyRecorder.getMaxFury();
            currentFurySize = size;
            furySize = size;
            edgeMask.localPosition = new Vector3(0, EDGE_MIN + (EDGE_MAX - EDGE_MIN) * furySize, 0);
            furyValue.text = furyRecorder.getCurrentFury().ToString();
        }


        this.heroes = heroes;
        UnityEngine.Object res = Resources.Load("prefabs/skillHeroHead");

        heroUIs = new UISkillHeroHead[heroes.Length];
        GameObject[] points;
        if (heroes.Length % 2 == 1) {
            points = oddpoints;
        }
        else {
            points = evenpoints;
        }

        // Slots are centred. For example, 3 heroes use odd slots starting at (5-3)/2 = 1, giving
        // slots 1 to 3; 2 heroes use even slots starting at (4-2)/2 = 1, giving slots 1 and 2; 4
        // heroes fill even slots 0 to 3. The loop stops once the slots run out.
        int count = 0;
        foreach (var heroModel in heroes) {
            if (count >= points.Length) {
                break;
            }
            GameObject go = UnityEngine.Object.Instantiate(res) as GameObject;
            go.transform.parent = points[(points.Length - heroes.Length) / 2 + count].transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UISkillHeroHead heroHead = go.GetComponent<UISkillHeroHead>();
            heroHead.SetHero(heroModel);
            if (onClick != null) {
                // The slot index is passed with the handler, so a click reports the position in
                // heroes.
                heroHead.SetAction(onClick, count);
            }

            heroUIs[count] = heroHead;
            count++;
        }
        _init = true;
    }
}

/// <summary>
/// Shows a single fury number on a label.
/// </summary>
public class UIAngerEfx : MonoBehaviour {

    public UILabel angerLabel;

    #region method

    void Start() {

    }

    public void SetAnger(int anger) {
        angerLabel.text = anger.ToString();
    }

    void Update() {

    }

    #endregion
}

/// <summary>
/// Battle overlay. It holds the top-right counters, the pause, yield, next and auto buttons, the
/// time-up banner, the skill-name slider and the formation banner, and it forwards button presses
/// to callbacks set from outside.
/// </summary>
public class UIArena : MonoBehaviour
{
    public UICamera uiCam;

    public UISprite stopUI;
    public UISprite yieldUI;

    public UISprite auto;
    #region 右上角

    public UILabel time;
    public UILabel round;
    public UILabel money;
    public UILabel box;
    public UILabel hero;
    public UILabel autoLabelWhite;
    public UILabel autoLabelGray;

    public UISprite roundBG;
    public UISprite boxBG;
    public UISprite heroBG;
    public UISprite moneyBG;

    #endregion
    public UISprite autoLock;

    public TweenScale timeUp;
    public GameObject nextObj;

    public GameObject angerRoot;

    public Transform boxTrans;
    public Transform heroTrans;
    public Transform fomationTarget;
    public Transform skillTrans;
    public Transform formationTrans;
    public Transform heroHeadTrans;
    public Transform skillShowTrans;

    public GameObject boxEfx;
    public GameObject heroEfx;

    public UILabel formation;
    public UILabel formationInfo;
    public UILabel skillName;
    public UILabel skillInfo;
    public UILabel skillname;

    public UIBOSSBar bossBar;


    /// <summary>
    /// Formation timeline: banner labels start 1 s after ShowFormation, fade in over 0.1 s, hold
    /// until 1 s after the fade began, then fade out over 0.3 s. The two halves of the banner sit
    /// 75 units above and below centre.
    /// </summary>
    private static readonly float EFX_TIME = 0.3f;
    private static readonly float FormationLabel_Appear_TIME = 0.1f;
    private static readonly float FormationLabel_Vanish_TIME = 0.3f;
    private static readonly float FormationLabel_Begin_TIME = 1.0f;
    private static readonly float FormationLabel_Reserve_TIME = 1.0f;
    private static readonly float Formation_Shift = 75;
    private static readonly String Formation_FX_Path = "FX/ui-battlestar";
    /// <summary>
    /// The skill name slides along x from -280 to -29 at y 140, taking 0.3 s each way, and stays 3
    /// s before sliding back.
    /// </summary>
    private static readonly float Skill_from_shift = -280;
    private static readonly float Skill_to_shift = -29;
    private static readonly float Skill_y_shift = 140;
    private static readonly float Skill_shift_duration = 0.3f;
    private static readonly float Skill_wait_duration = 3.0f;

    private Action nextCallBack;
    private Action stopCallBack;
    private Action yieldCallBack;
    private Action autoCallBack;
    private Action noAutoCallBack;

    private bool isAuto;
    private int heroNUm;
    private int boxNUm;
    private bool isAutoLock;
    private bool isBoxEfx;
    private bool isHeroEfx;

    private static readonly float TIME_UP_DURATION = 2.0f;
    private Action timeUpCallBack;
    #region method

    /// <summary>
    /// Configures controls from the cached battle type. PVP hides pause, next and the counters, and
    /// locks auto on. Other modes start with auto off and unlocked. Order matters: the legend,
    /// tower and boss branches re-show the auto button after the tutorial, low-level and
    /// fewer-than-3-stars checks may have hidden it.
    /// </summary>
    void Start()
    {
        BattleMode mode = LocalCache.battleData.battleType;
        if (mode == BattleMode.BATTLE_PVP)
        {//PVP 屏蔽所有操作
            stopUI.gameObject.SetActive(false);
            nextObj.gameObject.SetActive(false);
            roundBG.gameObject.SetActive(false);
            boxBG.gameObject.SetActive(false);
            heroBG.gameObject.SetActive(false);
            moneyBG.gameObject.SetActive(false);
            isAutoLock = true;
            auto.GetComponent<UIButtonScale>().enabled = false;
            isAuto = true;
            auto.spriteName = "button_01up";
            autoLabelWhite.gameObject.SetActive(true);
            autoLabelGray.gameObject.SetActive(false);
        }
        else
        {//非PVP
            if (LocalCache.battleData.IsTutorial || LocalCache.Gamer.Level < 5)
            {
                stopUI.gameObject.SetActive(false);
                auto.gameObject.SetActive(false);
            }

            if (mode == BattleMode.BATTLE_BOSS)
            {
                stopUI.gameObject.SetActive(false);
            }

            CampaignHistory history = LocalCache.Gamer.CampaignHistoryList.Find(c => c.CampaignID == LocalCache.battleData.CampaignID);
            if (history == null || history.StarLevel < 3)
            {//自动战斗
                auto.gameObject.SetActive(false);
            }
            if (mode == BattleMode.BATTLE_LEGEND || mode == BattleMode.BATTLE_TOWER)
            {
                auto.gameObject.SetActive(true);
            }

            if (mode == BattleMode.BATTLE_BOSS)
            {
                auto.gameObject.SetActive(true);
                roundBG.gameObject.SetActive(false);
                boxTrans.gameObject.SetActive(false);
                heroTrans.gameObject.SetActive(false);
            }

            isAutoLock = false;
            isAuto = false;
            autoLabelWhite.gameObject.SetActive(false);
            autoLabelGray.gameObject.SetActive(true);
            auto.spriteName = "button_01down";
            autoLock.gameObject.SetActive(false);
        }
        heroNUm = 0;
        boxNUm = 0;
    }

    /// <summary>
    /// Shows the boss health bar and binds it to the given model.
    /// </summary>
    public void ShowBossHPBar(HeroUnitModel bossModel)
    {
        bossBar.gameObject.SetActive(true);
        bossBar.SetHero(bossModel);
    }

    /// <summary>
    /// Plays the time-up tween and hides it after 2 s, then calls the optional callback.
    /// </summary>
    public void ShowTimeUp(Action callBack = null)
    {
        timeUp.gameObject.SetActive(true);
        timeUp.ResetToBeginning();
        timeUp.Play();
        timeUpCallBack = callBack;
        Invoke("TimeUpOver", TIME_UP_DURATION);
    }

    private void TimeUpOver()
    {
        timeUp.gameObject.SetActive(false);
        if (timeUpCallBack != null)
        {
            timeUpCallBack();
        }
    }

    /// <summary>
    /// Same pending-count pattern as the fury text in SkillBar, applied to the skill-name slider.
    /// </summary>
    private bool outed = true;
    private int waitCount = 0;

    /// <summary>
    /// Slides the name in and schedules a slide-out 3 s later. Each new name while one is still
    /// shown adds a wait. Example: names at 0 s and 1 s; the call at 3 s uses up the wait and the
    /// call at 4 s slides the panel out.
    /// </summary>
    public void ShowSkillName(string skillName)
    {
        if (!outed)
        {
            this.waitCount++;
        }
        this.skillname.text = skillName;
        TweenPosition pos = skillShowTrans.GetComponent<TweenPosition>();
        pos.from = new Vector3(Skill_from_shift, Skill_y_shift);
        pos.to = new Vector3(Skill_to_shift, Skill_y_shift);
        pos.duration = Skill_shift_duration;
        pos.ResetToBeginning();
        pos.Play();

        outed = false;
        Invoke("SkillBack", Skill_wait_duration);
    }

    private void SkillBack()
    {
        if (waitCount == 0)
        {
            outed = true;

            TweenPosition pos = skillShowTrans.GetComponent<TweenPosition>();
            pos.from = new Vector3(Skill_to_shift, Skill_y_shift);
            pos.to = new Vector3(Skill_from_shift, Skill_y_shift);
            pos.duration = Skill_shift_duration;
            pos.ResetToBeginning();
            pos.Play();
        }
        else
        {
            this.waitCount--;
        }
    }

    private Action OnShowFormationComplete;

    /// <summary>
    /// Spawns a star effect and starts the banner timeline. With a leader, a second effect is
    /// added, the formation and skill halves are split ±75 units, and the leader head is built but
    /// hidden until LabelShow. The completion callback fires when fade-out begins, not when it
    /// ends.
    /// </summary>
    public void ShowFormation(String formationName, String formationInfo, HeroUnitModel leaderHero, String leaderSkillName, String leaderSkillDesc,
        Action showComplete)
    {
        GameObject formationFX = Instantiate(Resources.Load(Formation_FX_Path)) as GameObject;
        formationFX.transform.parent = this.transform;

        formation.text = formationName;
        this.formationInfo.text = formationInfo;

        this.OnShowFormationComplete = showComplete;
        this.fadeTweens = new List<TweenAlpha>();

        if (leaderHero != null)
        {
            // Monster ids are mapped to hero ids where a source exists. Otherwise the raw id is
            // used and the head gets no background or rarity parts.
            int mobID = leaderHero.getID();
            HeroSource source = HeroHelper.GetHeroByMobID(mobID);
            int heroID = mobID;
            if (source != null)
            {
                heroID = source.HeroID;
            }

            GameObject headobj = IconUtil.getInstance().LoadHeroIcon(heroID);
            headobj.transform.parent = heroHeadTrans;
            headobj.transform.localPosition = Vector3.zero;
            headobj.transform.localScale = Vector3.one;

            HeroHeadComponent head = headobj.GetComponent<HeroHeadComponent>();
            HeroContainer container = HeroUtils.convertToHeroContainer(heroID, 0, 0, null, 0);
            container.Hero.Rank = leaderHero.Data.Rank;
            List<HeroHeadComponent.HeroHeadPart> parts = new List<HeroHeadComponent.HeroHeadPart>();
            if (source != null)
            {
                parts.Add(HeroHeadComponent.HeroHeadPart.Background);
                parts.Add(HeroHeadComponent.HeroHeadPart.rarity);
            }
            head.setHeadWithArgs(container, parts);

            heroHeadTrans.gameObject.SetActive(false);

            GameObject leaderSkillFX = Instantiate(Resources.Load(Formation_FX_Path)) as GameObject;
            leaderSkillFX.transform.parent = this.transform;

            formationFX.transform.localPosition = new Vector3(0, Formation_Shift, 0);
            leaderSkillFX.transform.localPosition = new Vector3(0, -Formation_Shift, 0);

            formationTrans.localPosition = new Vector3(0, Formation_Shift, 0);
            skillTrans.localPosition = new Vector3(0, -Formation_Shift, 0);

            this.skillName.text = leaderSkillName;
            this.skillInfo.text = leaderSkillDesc;
            fadeTweens.Add(this.skillName.GetComponent<TweenAlpha>());
            fadeTweens.Add(this.skillInfo.GetComponent<TweenAlpha>());
        }
        fadeTweens.Add(this.formation.GetComponent<TweenAlpha>());
        fadeTweens.Add(this.formationInfo.GetComponent<TweenAlpha>());
        Invoke("LabelShow", FormationLabel_Begin_TIME);
    }

    private List<TweenAlpha> fadeTweens;

    /// <summary>
    /// Fades every collected label in and reveals the head, then schedules the fade-out.
    /// </summary>
    private void LabelShow()
    {
        foreach (TweenAlpha fadeTween in fadeTweens)
        {
            fadeTween.from = 0;
            fadeTween.to = 1;
            fadeTween.duration = FormationLabel_Appear_TIME;
            fadeTween.ResetToBeginning();
            fadeTween.Play();
        }
		heroHeadTrans.gameObject.SetActive (true);
        Invoke("LabelVanish", FormationLabel_Reserve_TIME);
    }

    /// <summary>
    /// Starts the fade-out, hides the head at once and immediately fires the completion callback.
    /// </summary>
    private void LabelVanish()
    {
        foreach (TweenAlpha fadeTween in fadeTweens)
        {
            fadeTween.from = 1;
            fadeTween.to = 0;
            fadeTween.duration = FormationLabel_Vanish_TIME;
            fadeTween.ResetToBeginning();
            fadeTween.Play();
        }
        heroHeadTrans.gameObject.SetActive (false);

        if (OnShowFormationComplete != null)
        {
            OnShowFormationComplete();

        }
    }

    /// <summary>
    /// The count rises immediately, but the label only updates when the 0.3 s flash ends. Example:
    /// three boxes within 0.3 s give one flash, and the label then jumps by 3.
    /// </summary>
    public void AddBox()
    {
        boxNUm++;
        if (!isBoxEfx)
        {
            isBoxEfx = true;
            boxEfx.SetActive(true);
            Invoke("BoxEfxOver", EFX_TIME);
        }
    }

    private void BoxEfxOver()
    {
        boxEfx.SetActive(false);
        isBoxEfx = false;
        this.box.text = boxNUm.ToString();
    }

    /// <summary>
    /// Same batching as AddBox, for captured heroes.
    /// </summary>
    public void AddHero()
    {
        heroNUm++;
        if (!isHeroEfx)
        {
            isHeroEfx = true;
            heroEfx.SetActive(true);
            Invoke("HeroEfxOver", EFX_TIME);
        }
    }

    private void HeroEfxOver()
    {
        heroEfx.SetActive(false);
        isHeroEfx = false;
        this.hero.text = heroNUm.ToString();
    }

    public void SetTimeLabel(String time)
    {
        this.time.text = time;
    }

    /// <summary>
    /// Formats, for example, round 3 of 10 as "3/10".
    /// </summary>
    public void SetRoundLabel(int round, int totalRound)
    {
        this.round.text = round.ToString() + "/" + totalRound.ToString();
    }

    public void SetMoneyLabel(int money)
    {
        this.money.text = money.ToString();
    }

    public void SetBoxLabel(int box)
    {
        this.box.text = box.ToString();
    }

    public void SetHeroLabel(int hero)
    {
        this.hero.text = hero.ToString();
    }

    public void SetNextTriVisible(bool visible)
    {
        nextObj.SetActive(visible);
    }

    public void SetNextCallBack(Action nextCallBack)
    {
        this.nextCallBack = nextCallBack;
    }

    public void SetStopCallBack(Action stopCallBack)
    {
        this.stopCallBack = stopCallBack;
    }

    public void SetYieldCallBack(Action yieldCallBack)
    {
        this.yieldCallBack = yieldCallBack;
    }

    public void SetAutoCallBack(Action autoCallBack)
    {
        this.autoCallBack = autoCallBack;
    }

    public void SetNoAutoCallBack(Action noAutoCallBack)
    {
        this.noAutoCallBack = noAutoCallBack;
    }

    /// <summary>
    /// Button handlers play the click sound, then call their callback if one is set.
    /// </summary>
    public void Yield()
    {
        UIButtonTools.onButtonClick();
        if (yieldCallBack != null)
        {
            yieldCallBack();
        }
    }

    public void StopOrStart()
    {
        UIButtonTools.onButtonClick();
        if (stopCallBack != null)
        {
            stopCallBack();
        }
    }

    public void Next()
    {
        UIButtonTools.onButtonClick();
        if (nextCallBack != null)
        {
            nextCallBack();
        }
    }

    /// <summary>
    /// Ignored while auto is locked (PVP). Turning auto off calls autoCallBack and turning it on
    /// calls noAutoCallBack, so registrations must follow that pairing.
    /// </summary>
    public void Auto()
    {
        if (!isAutoLock)
        {
            UIButtonTools.onButtonClick();
            if (isAuto)
            {
                isAuto = false;
                auto.spriteName = "button_01down";
                autoLabelWhite.gameObject.SetActive(false);
                autoLabelGray.gameObject.SetActive(true);
                if (autoCallBack != null)
                {
                    autoCallBack();
                }
            }
            else
            {
                isAuto = true;
                auto.spriteName = "button_01up";
                autoLabelWhite.gameObject.SetActive(true);
                autoLabelGray.gameObject.SetActive(false);
                if (noAutoCallBack != null)
                {
                    noAutoCallBack();
                }
            }
        }
    }

    void Update()
    {

    }
    #endregion
}

/// <summary>
/// Boss result screen. It always plays the win music on start, shows damage and remaining HP as
/// text and bars, and restores looping battle music when confirmed.
/// </summary>
public class UIBOSSEnd : MonoBehaviour
{

    public UISprite resultPic;
    public UILabel bosshp;
    public UILabel damage;
    public UILabel point;
    public UILabel totalPoint;
    public UILabel bossDead;
    public UISprite redBar;
    public UISprite greenBar;

    private Action okCallBack;
    private readonly int BAR_ORIGIN_SIZE = 250;
    #region method
    void Start()
    {
        AudioManager.getInstance().Play(AudioConstants.MUSIC_BATTLEWIN, false);
    }

    void Update()
    {

    }

    /// <summary>
    /// The red bar shows HP before the fight and the green bar HP after, so the visible red part
    /// equals the damage dealt. Example: before 8000, after 6000, total 10000 gives "2000(20.00%)",
    /// "60.00%", and widths 200 and 150 out of 250. The product 250*hp is computed as int, so hp
    /// values must stay below about 8.5 million for it to hold.
    /// </summary>
    public void SetBOSSHP(int hpBefore, int hpAfter, int totalhp)
    {
        if (hpAfter <= 0)
        {
            bossDead.gameObject.SetActive(true);
            resultPic.spriteName = "win";
        }
        else
        {
            bossDead.gameObject.SetActive(false);
            resultPic.spriteName = "end";
        }

        int damage = hpBefore - hpAfter;
        this.damage.text = damage + "(" + ((float)damage / (float)totalhp * 100).ToString("0.00") + "%)";

        this.bosshp.text = ((float)hpAfter / (float)totalhp * 100).ToString("0.00") + "%";

        redBar.width = (int)((float)(BAR_ORIGIN_SIZE * hpBefore) / (float)totalhp);
        greenBar.width = (int)((float)(BAR_ORIGIN_SIZE * hpAfter) / (float)totalhp);

    }

    public void SetPoint(int point, int totalPoint)
    {
        this.point.text = point.ToString();
        this.totalPoint.text = totalPoint.ToString();
    }

    public void SetOKCallBack(Action okCallBack)
    {
        this.okCallBack = okCallBack;
    }

    /// <summary>
    /// Switches back to looping battle music before running the callback.
    /// </summary>
    public void MakeSure()
    {
        AudioManager.getInstance().Play(AudioConstants.MUSIC_BATTLE, true);
        UIButtonTools.onButtonClick();
        if (okCallBack != null)
        {
            okCallBack();
        }
    }

    #endregion
}

/// <summary>
/// Resource icon whose sprite name is looked up in MenuData.ResName by the integer value of the
/// resource type.
/// </summary>
public class UIBasicResourceIcon : UIComponent {

    public UISprite icon;
    public UILabel num;

    #region method
    void Start () {

    }

    public void SetIconWithNum(GameValue value)
    {
        icon.spriteName = MenuData.ResName[(int)value.Type];
        num.text = value.Value.ToString();
    }

    /// <summary>
    /// Same sprite lookup, but hides the number.
    /// </summary>
    public void SetIconOnly(GameValue value)
    {
        icon.spriteName = MenuData.ResName[(int)value.Type];
        num.gameObject.SetActive(false);
    }

    void Update () {

    }
    #endregion
}

/// <summary>
/// Final defeat screen: plays the lose music once on start and restores looping battle music when
/// confirmed.
/// </summary>
public class UIBattleFinalLose : MonoBehaviour
{

    private Action okCallBack;
    #region method

    void Start()
    {
        AudioManager.getInstance().Play(AudioConstants.MUSIC_BATTLELOSE, false);
    }

    public void SetOKCallBack(Action okCallBack)
    {
        this.okCallBack = okCallBack;
    }

    public void MakeSure()
    {
        AudioManager.getInstance().Play(AudioConstants.MUSIC_BATTLE, true);
        UIButtonTools.onButtonClick();
        if (okCallBack != null)
        {
            okCallBack();
        }
    }

    void Update()
    {

    }

    #endregion
}

/// <summary>
/// Defeat dialog with tips, an optional rewards list and one or two buttons.
/// </summary>
public class UIBattleLoseConfirmDialog : MonoBehaviour {

    public UILabel tips;

    public UIRewardsList rewardsList;
	public Vector3 buttonCenterPos;

	public Vector3 orgConfirmPos;
	public Vector3 orgCanclePos;
	public GameObject confirmBtn;
	public GameObject cancleBtn;

    private Action okCallBack;
    private Action cancelCallBack;
    #region method

    void Start()
    {

    }

	/// <summary>
	/// Positions are set in world space. CONFIRM_CANCEL puts both buttons back at their stored
	/// positions; CONFIRM centres the confirm button and hides cancel. Any other type leaves the
	/// buttons as they are.
	/// </summary>
	public void SetDialogType( LoseDialogType type)
	{
		switch (type)
		{
		case LoseDialogType.CONFIRM_CANCEL:
			confirmBtn.transform.position = orgConfirmPos;
			cancleBtn.transform.position = orgCanclePos;
			confirmBtn.SetActive(true);
			cancleBtn.SetActive(true);
			break;	
		case LoseDialogType.CONFIRM:
			confirmBtn.transform.position = buttonCenterPos;
			confirmBtn.SetActive(true);
			cancleBtn.SetActive(false);
			break;
		}
 	}

    /// <summary>
    /// Skipped when no rewards list is assigned.
    /// </summary>
    public void ShowRewards(List<Item> items)
    {
        if (rewardsList != null)
        {
            rewardsList.ShowRewards(items);
        }
    }

    public void SetTips(string tips)
    {
        this.tips.text = tips;
    }

    public void SetOKCallBack(Action okCallBack)
    {
        this.okCallBack = okCallBack;
    }

    public void SetCancelCallBack(Action cancelCallBack)
    {
        this.cancelCallBack = cancelCallBack;
    }

    public void MakeSure()
    {
        UIButtonTools.onButtonClick();
        if (okCallBack != null)
        {
            okCallBack();
        }
    }

    /// <summary>
    /// Uses the cancel sound rather than the click sound.
    /// </summary>
    public void Cancel()
    {
        UIButtonTools.onButtonCancel();
        if (cancelCallBack != null)
        {
            cancelCallBack();
        }
    }

    void Update()
    {

    }

    #endregion
}
