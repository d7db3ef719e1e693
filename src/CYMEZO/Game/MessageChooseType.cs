/*
 * Message box layouts of the battle chapter list: CHOOSE_REGET only tells the player why a rush or
 * a reset cannot be done, so it shows the confirm button alone (MessageBoxType.SINGLE_CONFIRM).
 */
namespace CYMEZO.Game
{
    public enum MessageChooseType
    {
        CHOOSE_REGET = MessageBoxType.SINGLE_CONFIRM,
    }
}
