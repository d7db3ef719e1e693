// Stands in for the DataEye statistics agent (DCAgent); session pause/resume reports go nowhere.
public static class DCAgent
{
    public static void onPause() { }

    public static void onResume() { }
}
