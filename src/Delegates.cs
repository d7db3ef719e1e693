/// <summary>
/// Callback signatures shared across the client: update checks, battle and generic events, progress
/// reporting, message box actions, and countdown ticks and completion.
/// </summary>
public delegate void CheckUpdateResult(OBRONEX.BundleManager.CheckResult result);

public delegate void OnBattleEvent(model.GameEvent battleEvent);

public delegate void OnEvent(object obj);

public delegate void UpdatePrograss(float currentPercent, int currentFinished, int totalToFinish);

public delegate void msgBoxDelegate(object[] args);

public delegate void onCountDown(int time);

public delegate void onCountOver();
