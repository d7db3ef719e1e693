/*
 * The game's mail box (GameManager.getMailBox): observers are told EVT_MAILBOXINIT once the mail
 * list has been fetched from the server (QueryMailList); until then getAllMails answers null.
 */
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;

namespace model.mail
{
    public class MailBox : IObservable<GameEvent>
    {
        private List<IObserver<GameEvent>> observers = new List<IObserver<GameEvent>>();
        private List<Mail> mails;

        public void addObserver(IObserver<GameEvent> observer)
        {
            // Adding the same observer twice keeps one entry, so it is told only once.
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public void removeObserver(IObserver<GameEvent> observer)
        {
            observers.Remove(observer);
        }

        public List<Mail> getAllMails()
        {
            return mails;
        }

        public void FetchMailList()
        {
            // Binds before sending the query so the answer reaches OnMailListQuery, which unbinds
            // again; each fetch repeats that pair.
            ClientNotifier.Instance().Bind<MailBox>(this);
            DataSender.QueryMailList();
        }

        [Observer(NotifyType.MailListQuery)]
        public void OnMailListQuery(GameEvent evt)
        {
            ClientNotifier.Instance().Unbind<MailBox>(this);
            // Each answer replaces the previous list with a new one built from LocalCache.MailList
            // in its order.
            mails = LocalCache.MailList.Select(m => new Mail(m)).ToList();
            GameEvent mailBoxInit = new GameEvent(EventConstants.EVT_MAILBOXINIT);
            // Loops over a copy, so an observer may remove itself inside update without breaking
            // the loop.
            foreach (IObserver<GameEvent> observer in observers.ToList())
            {
                observer.update(this, mailBoxInit);
            }
        }
    }
}
