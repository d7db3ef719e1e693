/*
 * The currency that PopMainResourceBuyManager charges for a purchase: GEM is paid in RMB gems.
 */
namespace COTK.Game
{
    public enum MoneyType
    {
        MONEY = CYMEZO.Game.GameValueType.Money,
        GEM = CYMEZO.Game.GameValueType.RMB,
    }
}
