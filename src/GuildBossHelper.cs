/*
 * Extension methods that fetch cached guild boss data by ID, scale raw health against the level's
 * curve health, and read the monster ID from the icon.
 */
using System;

using DrasaNia.Framework;

using CYMEZO.Game;


public static class GuildBossHelper
{
    public static GuildBossSource GetData(this GuildBossDisplay boss)
    {
        if (boss == null)
            return null;

        return boss.BossID.GetGuildBossSource();
    }

    public static GuildBossSource GetGuildBossSource(this int bossID)
    {
        return SourceCache<GuildBossSource>.GetSource(bossID);
    }

    public static float GetGuildBossHp(this GuildBossSource boss, int hp, int level)
    {
        float bossHp = (float)hp / (float)boss.HPCurve.GetCurveValue(level, boss.MaxLevel);
        // Truncates toward zero to four decimals: 0.123456 becomes 1234.56, is cast to 1234, then
        // becomes 0.1234.
        bossHp = (int)(bossHp * 10000) / 10000.0f;
        return bossHp;
    }

    public static int GetGuildBossMobID(this GuildBossSource boss)
    {
        // Used when the icon is null or empty.
        int mobID = 1;
        if (boss.Icon != null && !boss.Icon.Equals(string.Empty))
        {
            mobID = int.Parse(boss.Icon);
        }
        return mobID;
    }
}
