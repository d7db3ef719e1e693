/*
 * Base of the views. UIManager.openUI opens a view after instantiating it: open shows it and
 * reports onOpenComplete, which marks it opened and runs the caller's OnOpenComplete. close runs
 * onCloseComplete, which runs the AddOnCloseComplete listeners and destroys the view. Clicks are
 * ignored by the views while isOpenedUI is false (before opening ends and once closing starts).
 * close also ends a view that was never opened (the update and loading panels are instantiated and
 * closed without open); a second close does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIComponent : MonoBehaviour
{
    protected enum UIState { NONE, OPENING, OPENED, CLOSING, CLOSED }

    protected UIState uiState = UIState.NONE;

    private ui.OnOpenComplete openCallback;

    private List<Action> closeListeners = new List<Action>();

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected bool isOpenedUI()
    {
        return uiState == UIState.OPENED;
    }

    public void openWith(ui.OnOpenComplete onOpenComplete)
    {
        openCallback = onOpenComplete;
        open();
    }

    public virtual void open()
    {
        uiState = UIState.OPENING;
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        onOpenComplete();
    }

    public virtual void onOpenComplete()
    {
        uiState = UIState.OPENED;
        ui.OnOpenComplete callback = openCallback;
        openCallback = null;
        if (callback != null)
        {
            callback(gameObject);
        }
    }

    public void close()
    {
        if (uiState == UIState.CLOSING || uiState == UIState.CLOSED)
        {
            return;
        }
        uiState = UIState.CLOSING;
        onCloseComplete();
    }

    public virtual void onCloseComplete()
    {
        uiState = UIState.CLOSED;
        Action[] listeners = closeListeners.ToArray();
        closeListeners.Clear();
        foreach (Action listener in listeners)
        {
            listener();
        }
        Destroy(gameObject);
    }

    public void AddOnCloseComplete(Action onClose)
    {
        closeListeners.Add(onClose);
    }
}
