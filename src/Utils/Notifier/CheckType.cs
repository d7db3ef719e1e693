/*
 * Notifier checks, one per feature such as equipment, mail, gacha, quests, rewards, sign-in, chat,
 * shop and guild. Values follow declaration order from 0, so inserting a name renumbers every
 * later one.
 */
using UnityEngine;

namespace Utils.Notifier
{
public enum CheckType  {

    CHECK_EQUIPMENT,
    CHECK_SIDEMENU,
    CHECK_ACTIVITY,
    CHECK_MAIL,
    CHECK_GACHA,
    CHECK_NQUEST,
    CHECK_DQUEST,
    CHECK_ONLINEREWARD,
    CHECK_ACTIVITYREWARD,
    CHECK_SIGNIN,
    CHECK_LOGINREWARD,
    CHECK_DALIYGACHAREWARD,
    CHECK_CHARGEREWARD,
    CHECK_SPREWARD,
    CHECK_HEROCHIPS,
    CHECK_EQUIPCHIPS,
    CHECK_LEVELREWARD,
    CHECK_REWARD,
    CHECK_SPOPEN,
    CHECK_DALIYCHARGE,
    CHECK_OPENLOGIN,
    CHECK_SPLIMITGACHA,
    CHECK_PRIVATECHAT,
    CHECK_KICKSHOP,
    CHECK_GUILDREQUEST, // 有新的加入请求
    CHECK_GUILDREWARD,  // 可以领取工会每日奖励
    CHECK_GUILDALL,     // 未加入工会，有新的工会
    CHECK_GUILDBOSS,    // 有新的工会关卡
    }
}
