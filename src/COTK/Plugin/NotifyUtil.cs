namespace COTK.Plugin
{
    /// <summary>
    /// Local push notifications; the platform offers none here.
    /// </summary>
    public static class NotifyUtil
    {
        public static void InitNotification() { }
    }
}
