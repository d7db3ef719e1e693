namespace OBRONEX.BundleManager
{
    /// <summary>
    /// Outcome of a version check. UPDATED (the local files match the server's list) is the same
    /// outcome as NONEEDUPDATE for the caller: nothing to download.
    /// </summary>
    public enum CheckResult
    {
        NEEDUPDATE,
        NONEEDUPDATE,
        FAILURE,
        UPDATED = NONEEDUPDATE,
    }
}
