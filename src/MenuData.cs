/*
 * Fixed UI data: the sprite of each resource type (indexed by GameValueType), the experience
 * sprite, the tower chest sprite per floor, the free shop's ID, reward slot counts, the keys under
 * which the sound and music settings are saved, and the pink used for remaining-count numbers.
 */
using UnityEngine;

public class MenuData
{
    /// <summary>
    /// One sprite name per GameValueType value, in the enum's order.
    /// </summary>
    public static readonly string[] ResName = {
        "res_unknown", "res_money", "res_rmb", "res_rmbtradable", "res_exp", "res_energy",
        "res_pvptoken", "res_wine", "res_gachapoint", "res_towertoken", "res_gachapoint_sa",
    };

    public static readonly string ExpName = "res_exp";

    public static readonly string[] towerBoxName = { "tower_box1", "tower_box2", "tower_box3", "tower_box4", "tower_box5" };

    /// <summary>
    /// Shop 2, the free shop whose arrival the shop master announces.
    /// </summary>
    public const int KICK_SHOP = 2;

    public const int MAX_QUEST_REWARD_NUM = 4;

    public const int maxRewardTypeNum = 4;

    public const string SOUNDON = "soundon";

    public const string MUSICON = "musicon";

    public static readonly Color COLOR_NUM_PINK = new Color(1f, 0.41f, 0.71f);
}
