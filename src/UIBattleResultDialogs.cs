/*
 * End-of-battle dialogs that BattleResultUIManager opens from UIPrefabs: arena win and loss (rank,
 * rank change, arena points), legend win, campaign win (stars, money, exp, rewards) and the revive
 * choice after a defeat. Each button runs the callback given for it.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using UnityEngine;

public enum LoseDialogType
{
    CONFIRM_CANCEL,
    CONFIRM
}

public class UIBattleResultDialog : MonoBehaviour
{
    private Action okCallBack;

    public void SetOKCallBack(Action okCallBack)
    {
        this.okCallBack = okCallBack;
    }

    public void MakeSure()
    {
        UIButtonTools.onButtonClick();
        if (okCallBack != null)
            okCallBack();
    }
}

public class UIJJCWin : UIBattleResultDialog
{
    public UILabel rankLabel;
    public UILabel upRankLabel;
    public UILabel pointLabel;

    public void SetRankLabel(int rank) { rankLabel.text = rank.ToString(); }
    public void SetUpRank(int up) { upRankLabel.text = up.ToString(); }
    public void SetJJCPointLabel(int point) { pointLabel.text = point.ToString(); }
}

public class UIJJCLose : UIBattleResultDialog
{
    public UILabel rankLabel;
    public UILabel pointLabel;

    public void SetRankLabel(int rank) { rankLabel.text = rank.ToString(); }
    public void SetJJCPointLabel(int point) { pointLabel.text = point.ToString(); }
}

public class UILegendWin : UIBattleResultDialog
{
}

public class UIBattleWin : UIBattleResultDialog
{
    public GameObject[] stars;
    public UILabel moneyLabel;
    public UILabel expLabel;
    public UIRewardsList rewardsList;

    /// <summary>
    /// The first num stars are shown, the rest hidden.
    /// </summary>
    public void SetStarNum(int num)
    {
        for (int i = 0; i < stars.Length; i++)
            stars[i].SetActive(i < num);
    }

    public void SetMoneyLabel(int money) { moneyLabel.text = money.ToString(); }
    public void SetExpLabel(int exp) { expLabel.text = exp.ToString(); }

    public void ShowRewards(List<Item> items)
    {
        if (rewardsList != null)
            rewardsList.ShowRewards(items);
    }
}

/// <summary>
/// Revive with a coupon, revive paying, or give up; a button whose callback is null is hidden.
/// </summary>
public class UIBattleLoseDialog : MonoBehaviour
{
    public GameObject couponButton;
    public GameObject rmbButton;
    private Action couponRevive;
    private Action rmbRevive;
    private Action giveUp;

    public void SetCallbacks(Action couponRevive, Action rmbRevive, Action giveUp)
    {
        this.couponRevive = couponRevive;
        this.rmbRevive = rmbRevive;
        this.giveUp = giveUp;
        couponButton.SetActive(couponRevive != null);
        rmbButton.SetActive(rmbRevive != null);
    }

    private void Close(Action then)
    {
        UIButtonTools.onButtonClick();
        Destroy(gameObject);
        if (then != null)
            then();
    }

    public void OnCouponRevive() { Close(couponRevive); }
    public void OnRmbRevive() { Close(rmbRevive); }
    public void OnGiveUp() { Close(giveUp); }
}
