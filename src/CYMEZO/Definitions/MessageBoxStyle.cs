/*
 * Button layouts of the message box by their button count, as MessageBoxType numbers them (the
 * style argument of MessageBoxManager.Choose): MBBTN_1 shows only the confirm button.
 */
namespace CYMEZO.Definitions
{
    public enum MessageBoxStyle
    {
        MBBTN_1 = MessageBoxType.SINGLE_CONFIRM,
        MBBTN_2 = MessageBoxType.CONFIRM_CANCLE,
    }
}
