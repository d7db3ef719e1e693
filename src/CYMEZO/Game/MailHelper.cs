/*
 * The gamer's mail records: a mail received gets one record (unread, its reward attached, dated
 * when the mail was made); a mail already recorded is left as it is.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
    public static class MailHelper
    {
        public static void AddMailRecord(this List<MailRecord> recordList, SystemMail mail)
        {
            if (!recordList.Exists(r => r.MailID == mail.MailID))
            {
                recordList.Add(new MailRecord { MailID = mail.MailID, Reward = mail.Reward, LastUpdateTime = mail.CreatedTime });
            }
        }
    }
}
