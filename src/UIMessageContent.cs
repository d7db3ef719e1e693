/*
 * One row in the mailbox list. ApplyMessage fills the row from a mail record and keeps the record
 * for GetMail. A click runs the single Action stored by RegistOnContentClick.
 */
using UnityEngine;
using System;

public class UIMessageContent : MonoBehaviour
{
    public UILabel fromName;
    public UILabel TimeLabel;
    public UILabel title;
    public UISprite getOrNot;

    public UISprite mask;
    private CYMEZO.Game.MailRecord mail;
    private Action onClick;
    public void ApplyMessage(CYMEZO.Game.MailRecord mail){
        this.mail = mail;
        // The mask is shown only for mail already read.
        if (!mail.HasRead)
        {
            mask.gameObject.SetActive(false);
        }
        else
        {
            mask.gameObject.SetActive(true);
        }

        // Cleared first so a reused row never keeps the previous mail's text.
        title.text = string.Empty;
        TimeLabel.text = string.Empty;
        // System mails in LocalCache supply the title and time. Otherwise the reward name becomes
        // the title and the time stays empty.
        CYMEZO.Game.SystemMail sysm = LocalCache.MailList.Find(h => h.MailID == mail.MailID);
        CYMEZO.Game.Reward reward = null;
        if (sysm != null)
        {
            title.text = sysm.Title;
            TimeLabel.text = utils.TimeUtil.DateToString(sysm.CreatedTime);
        }
        else if (mail.Reward != null && !string.IsNullOrEmpty(mail.Reward.RewardName))
        {
            title.text = mail.Reward.RewardName;
        }
        reward = mail.Reward;
        // The box icon appears only when the reward holds at least one value or item entry, and
        // its sprite depends on HasRewarded.
        if (reward != null && ((reward.RewardValueList!=null&&reward.RewardValueList.Count>0) || (reward.RewardItemList!=null&&reward.RewardItemList.Count>0)))
        {
            getOrNot.gameObject.SetActive(true);
            if (mail.HasRewarded)
            {
                getOrNot.spriteName = "xiangzi02";
            }
            else
            {
                getOrNot.spriteName = "xiangzi01";
            }
        }
        else
        {
            getOrNot.gameObject.SetActive(false);
        }

    }
    public void OnContentClick(){
        UIButtonTools.onButtonClick();
        if (onClick != null)
        {
            onClick();
        }
    }

    /// <summary>
    /// Returns the record from the last ApplyMessage, or null before the first call.
    /// </summary>
    public CYMEZO.Game.MailRecord GetMail()
    {
        return mail;
    }

    public void RegistOnContentClick(Action onClick){
        this.onClick = onClick;
    }
}
