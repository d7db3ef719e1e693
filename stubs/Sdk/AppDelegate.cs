// Stands in for the native iOS/Android glue that saves and restores the process signal handlers
// (crash reporting); nothing to save in a managed process.
public static class AppDelegate
{
    public static void StoreSignal() { }

    public static void RestoreSignal() { }
}
