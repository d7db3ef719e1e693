/*
 * Keeps the mailbox screen in step with the game's mail box. On start it registers as an observer
 * and either draws the mail list already held or asks for a fetch. It redraws on the mailbox-init
 * event and unregisters on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

using OBRONEX;
using OBRONEX.BundleManager;
using model;
using model.mail;
using utils;
public class UIMenuMailManager : MonoBehaviour, model.IObserver<model.GameEvent>
{
	public bool itemClickAllow = false;
	
	void Start()
	{
		itemClickAllow = true;
		model.GameManager.getInstance().getMailBox().addObserver(this);
															
		List<Mail> mails = model.GameManager.getInstance().getMailBox().getAllMails();
		// A null list triggers a fetch instead of a draw; update redraws when EVT_MAILBOXINIT
		// arrives.
		if (mails == null) {
			GameManager.getInstance().getMailBox().FetchMailList();
		} else {
			RefreshMailBoxUI(mails);

		}
	}
	
	public void update(IObservable<model.GameEvent> notifier, model.GameEvent evt) {
		if (evt.getName().Equals(model.EventConstants.EVT_MAILBOXINIT)) {
			RefreshMailBoxUI();
		}
	}
	
	public void RefreshMailBoxUI (List<Mail> mails)
	{

	}
	public void RefreshMailBoxUI ()
	{

	}

	void Update ()
	{

	}
	
	/// <summary>
	/// Unregistering stops the mail box notifying a destroyed component.
	/// </summary>
	void OnDestroy(){
		model.GameManager.getInstance().getMailBox().removeObserver(this);
	}
	

}
