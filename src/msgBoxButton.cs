/*
 * Message box layouts named after their buttons, passed as MessageBoxManager.Choose's style: both
 * show the confirm and the cancel button (MessageBoxType.CONFIRM_CANCLE).
 */
public enum msgBoxButton
{
    msgBoxButton_yesOrNo = MessageBoxType.CONFIRM_CANCLE,
    msgBoxButton_yesAndNo = MessageBoxType.CONFIRM_CANCLE,
}
