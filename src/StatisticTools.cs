using CYMEZO.Game;

/// <summary>
/// Reports to the statistics service; no service is configured in this build, so reports are dropped.
/// </summary>
public static class StatisticTools
{
    public static void InitStatisticTools() { }

    public static void Login(string gamerName, int level, int serverID) { }

    public static void Logout() { }

    public static void OnRegistSuccess(string userName) { }

    public static void ReadyToPay(string orderID, int amount) { }

    public static void PayOver(string orderID, int amount) { }

    public static void CostVirtualCurrency(string reason, int cost, int left, GameValueType type) { }
}
