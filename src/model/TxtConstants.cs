/*
 * Texts of the UI. Each TXT_ name reads the language pack entry of the same tag through
 * LanguageCache (the tag itself while no pack is loaded), so the texts follow the pack loaded at
 * start. TXT_COUNTRY and TXT_EQUIPSTATUS are lists whose entries are tagged NAME_0, NAME_1, ...
 */
namespace model
{
    /// <summary>
    /// Static and stateless: no text is cached here. Each read of a property calls
    /// LanguageCache.Get anew, so a caller that keeps the returned string keeps that text even if
    /// the pack changes afterwards.
    /// </summary>
    public static class TxtConstants
    {
        /// <summary>
        /// A compile-time const, not a pack entry, so it reads the same in every language. Being
        /// const, its value is copied into the callers' code when they are compiled rather than
        /// read at run time.
        /// </summary>
        public const string MULTIPLICATION = "x";

        /// <summary>
        /// Each property looks up the tag spelled exactly as its own name. The string literal, not
        /// the property name, decides which pack entry is read, so renaming a property changes
        /// nothing as long as the literal stays as it is.
        /// </summary>
        public static string TXT_ACTIVELIMITGACHASCORE { get { return LanguageCache.Get("TXT_ACTIVELIMITGACHASCORE"); } }
        public static string TXT_ATTENTION { get { return LanguageCache.Get("TXT_ATTENTION"); } }
        public static string TXT_BATTLELISTNOTEXIST { get { return LanguageCache.Get("TXT_BATTLELISTNOTEXIST"); } }
        public static string TXT_BE_USED { get { return LanguageCache.Get("TXT_BE_USED"); } }
        public static string TXT_BRKTHROUGHWARNING { get { return LanguageCache.Get("TXT_BRKTHROUGHWARNING"); } }
        public static string TXT_BUYREFRESHSHOP { get { return LanguageCache.Get("TXT_BUYREFRESHSHOP"); } }
        public static string TXT_BUYSLOT { get { return LanguageCache.Get("TXT_BUYSLOT"); } }
        public static string TXT_CANNOTREGIST { get { return LanguageCache.Get("TXT_CANNOTREGIST"); } }
        public static string TXT_CAN_ADVANCE { get { return LanguageCache.Get("TXT_CAN_ADVANCE"); } }
        public static string TXT_CAN_PROMOTE { get { return LanguageCache.Get("TXT_CAN_PROMOTE"); } }
        public static string TXT_CHAIN_TRIGGER { get { return LanguageCache.Get("TXT_CHAIN_TRIGGER"); } }
        public static string TXT_CHANGENAME { get { return LanguageCache.Get("TXT_CHANGENAME"); } }
        /// <summary>
        /// The TXT_CHAT_ texts share a prefix, but each is still fetched by its one exact tag.
        /// There is no prefix scan here, unlike TipManager's collection of TXT_TIPS_ entries.
        /// </summary>
        public static string TXT_CHAT_CHANGEPOWER { get { return LanguageCache.Get("TXT_CHAT_CHANGEPOWER"); } }
        public static string TXT_CHAT_KICKOUT { get { return LanguageCache.Get("TXT_CHAT_KICKOUT"); } }
        public static string TXT_CHAT_TOBLACKLIST { get { return LanguageCache.Get("TXT_CHAT_TOBLACKLIST"); } }
        public static string TXT_CHAT_TOCHAT { get { return LanguageCache.Get("TXT_CHAT_TOCHAT"); } }
        /// <summary>
        /// These seven tags all begin TXT_CHAT_WARINING_ and end in BLACK, FAST, INVALID, LOCK,
        /// LONG, OFFLINE and SELF. They are separate lookups, and none of them comes from list().
        /// </summary>
        public static string TXT_CHAT_WARINING_BLACK { get { return LanguageCache.Get("TXT_CHAT_WARINING_BLACK"); } }
        public static string TXT_CHAT_WARINING_FAST { get { return LanguageCache.Get("TXT_CHAT_WARINING_FAST"); } }
        public static string TXT_CHAT_WARINING_INVALID { get { return LanguageCache.Get("TXT_CHAT_WARINING_INVALID"); } }
        public static string TXT_CHAT_WARINING_LOCK { get { return LanguageCache.Get("TXT_CHAT_WARINING_LOCK"); } }
        public static string TXT_CHAT_WARINING_LONG { get { return LanguageCache.Get("TXT_CHAT_WARINING_LONG"); } }
        public static string TXT_CHAT_WARINING_OFFLINE { get { return LanguageCache.Get("TXT_CHAT_WARINING_OFFLINE"); } }
        public static string TXT_CHAT_WARINING_SELF { get { return LanguageCache.Get("TXT_CHAT_WARINING_SELF"); } }
        public static string TXT_CHECKNETWORK { get { return LanguageCache.Get("TXT_CHECKNETWORK"); } }
        public static string TXT_CHECK_VERSION_UPDATE { get { return LanguageCache.Get("TXT_CHECK_VERSION_UPDATE"); } }
        public static string TXT_CHIPSCANMERGE { get { return LanguageCache.Get("TXT_CHIPSCANMERGE"); } }
        public static string TXT_CONFIRM { get { return LanguageCache.Get("TXT_CONFIRM"); } }
        public static string TXT_CONNECTTIMEOUT { get { return LanguageCache.Get("TXT_CONNECTTIMEOUT"); } }
        /// <summary>
        /// A fresh array of 4 on every read, filled from TXT_COUNTRY_0 through TXT_COUNTRY_3.
        /// Writing into it changes only that copy, and a pack holding more country entries still
        /// yields exactly 4.
        /// </summary>
        public static string[] TXT_COUNTRY { get { return list("TXT_COUNTRY", 4); } }
        public static string TXT_COUPONGACHATIP { get { return LanguageCache.Get("TXT_COUPONGACHATIP"); } }
        public static string TXT_DATAUNSYNC { get { return LanguageCache.Get("TXT_DATAUNSYNC"); } }
        /// <summary>
        /// Same scheme with a count of 5: TXT_EQUIPSTATUS_0 through TXT_EQUIPSTATUS_4. Each read of
        /// the property makes five lookups and a new array, so indexing it once per entry repeats
        /// the whole set every time.
        /// </summary>
        public static string[] TXT_EQUIPSTATUS { get { return list("TXT_EQUIPSTATUS", 5); } }
        public static string TXT_ERROR { get { return LanguageCache.Get("TXT_ERROR"); } }
        public static string TXT_ERRORCODE { get { return LanguageCache.Get("TXT_ERRORCODE"); } }
        public static string TXT_FINISH { get { return LanguageCache.Get("TXT_FINISH"); } }
        public static string TXT_FIRELINE { get { return LanguageCache.Get("TXT_FIRELINE"); } }
        public static string TXT_FIRSTONLINEREWARD { get { return LanguageCache.Get("TXT_FIRSTONLINEREWARD"); } }
        public static string TXT_FORMATIONARENATEAM { get { return LanguageCache.Get("TXT_FORMATIONARENATEAM"); } }
        public static string TXT_FORMATIONPOWER { get { return LanguageCache.Get("TXT_FORMATIONPOWER"); } }
        public static string TXT_FORMATIONTEAM { get { return LanguageCache.Get("TXT_FORMATIONTEAM"); } }
        public static string TXT_FORMATION_INVALID { get { return LanguageCache.Get("TXT_FORMATION_INVALID"); } }
        public static string TXT_FREEGACHATIP { get { return LanguageCache.Get("TXT_FREEGACHATIP"); } }
        public static string TXT_FREEGET { get { return LanguageCache.Get("TXT_FREEGET"); } }
        public static string TXT_FREESHOP { get { return LanguageCache.Get("TXT_FREESHOP"); } }
        public static string TXT_FREETOGACHA { get { return LanguageCache.Get("TXT_FREETOGACHA"); } }
        public static string TXT_FROMHERO_ARENASHOP { get { return LanguageCache.Get("TXT_FROMHERO_ARENASHOP"); } }
        public static string TXT_FROMHERO_EVO { get { return LanguageCache.Get("TXT_FROMHERO_EVO"); } }
        public static string TXT_FROMHERO_TOWERSHOP { get { return LanguageCache.Get("TXT_FROMHERO_TOWERSHOP"); } }
        public static string TXT_FROMLIST_CHALL_NOTOPEN { get { return LanguageCache.Get("TXT_FROMLIST_CHALL_NOTOPEN"); } }
        public static string TXT_FROMLIST_ELITE_NOTOPEN { get { return LanguageCache.Get("TXT_FROMLIST_ELITE_NOTOPEN"); } }
        public static string TXT_FROMLIST_ELITE_OPEN { get { return LanguageCache.Get("TXT_FROMLIST_ELITE_OPEN"); } }
        public static string TXT_FROMLIST_NORMAL_NOTOPEN { get { return LanguageCache.Get("TXT_FROMLIST_NORMAL_NOTOPEN"); } }
        public static string TXT_GACHA_NOTENOUGHVIP { get { return LanguageCache.Get("TXT_GACHA_NOTENOUGHVIP"); } }
        public static string TXT_GACHA_NOTENOUGHVIP_FRONT { get { return LanguageCache.Get("TXT_GACHA_NOTENOUGHVIP_FRONT"); } }
        public static string TXT_GAMERLEVELUNLOCK { get { return LanguageCache.Get("TXT_GAMERLEVELUNLOCK"); } }
        public static string TXT_GEM { get { return LanguageCache.Get("TXT_GEM"); } }
        public static string TXT_GET { get { return LanguageCache.Get("TXT_GET"); } }
        public static string TXT_GETREWARD { get { return LanguageCache.Get("TXT_GETREWARD"); } }
        public static string TXT_GET_VIP_REWARD { get { return LanguageCache.Get("TXT_GET_VIP_REWARD"); } }
        public static string TXT_HAVE { get { return LanguageCache.Get("TXT_HAVE"); } }
        public static string TXT_HERODEAD { get { return LanguageCache.Get("TXT_HERODEAD"); } }
        public static string TXT_HEROFOOD_NOT_ENOUGH_HH { get { return LanguageCache.Get("TXT_HEROFOOD_NOT_ENOUGH_HH"); } }
        public static string TXT_HEROLVMAXEAT { get { return LanguageCache.Get("TXT_HEROLVMAXEAT"); } }
        public static string TXT_HEROWORKING { get { return LanguageCache.Get("TXT_HEROWORKING"); } }
        public static string TXT_HINTREWARD { get { return LanguageCache.Get("TXT_HINTREWARD"); } }
        public static string TXT_ITEMFUSION_NOMAT { get { return LanguageCache.Get("TXT_ITEMFUSION_NOMAT"); } }
        public static string TXT_ITEMFUSION_NOTENOUGH { get { return LanguageCache.Get("TXT_ITEMFUSION_NOTENOUGH"); } }
        public static string TXT_ITEMSELL_NONUM { get { return LanguageCache.Get("TXT_ITEMSELL_NONUM"); } }
        public static string TXT_JIAN { get { return LanguageCache.Get("TXT_JIAN"); } }
        public static string TXT_LEGENDRESTTIMEZERO { get { return LanguageCache.Get("TXT_LEGENDRESTTIMEZERO"); } }
        public static string TXT_LEGENDRUSH_NORUSH { get { return LanguageCache.Get("TXT_LEGENDRUSH_NORUSH"); } }
        public static string TXT_LEGENDRUSH_NOTENOUGHVIP { get { return LanguageCache.Get("TXT_LEGENDRUSH_NOTENOUGHVIP"); } }
        public static string TXT_LEGENDRUSH_NOTFINISH { get { return LanguageCache.Get("TXT_LEGENDRUSH_NOTFINISH"); } }
        /// <summary>
        /// The 1 and 2 at the ends of these two tags are part of the tag names, not list() indices.
        /// list() adds an underscore and starts at 0, so these are read one by one as plain texts.
        /// </summary>
        public static string TXT_LEGENDUNLOCKHEROSTAR1 { get { return LanguageCache.Get("TXT_LEGENDUNLOCKHEROSTAR1"); } }
        public static string TXT_LEGENDUNLOCKHEROSTAR2 { get { return LanguageCache.Get("TXT_LEGENDUNLOCKHEROSTAR2"); } }
        public static string TXT_LEVELNAME { get { return LanguageCache.Get("TXT_LEVELNAME"); } }
        public static string TXT_LEVELNOTOPEN { get { return LanguageCache.Get("TXT_LEVELNOTOPEN"); } }
        public static string TXT_LEVEL_NOT_ENOUGH_HH { get { return LanguageCache.Get("TXT_LEVEL_NOT_ENOUGH_HH"); } }
        public static string TXT_LOGOUT { get { return LanguageCache.Get("TXT_LOGOUT"); } }
        public static string TXT_MAXPOWERLEVEL { get { return LanguageCache.Get("TXT_MAXPOWERLEVEL"); } }
        public static string TXT_MONTHVIP { get { return LanguageCache.Get("TXT_MONTHVIP"); } }
        public static string TXT_MONTHVIPTITLE { get { return LanguageCache.Get("TXT_MONTHVIPTITLE"); } }
        public static string TXT_MOREBRKMAT { get { return LanguageCache.Get("TXT_MOREBRKMAT"); } }
        public static string TXT_NEW_EQUIPMENT { get { return LanguageCache.Get("TXT_NEW_EQUIPMENT"); } }
        public static string TXT_NEXTFREE { get { return LanguageCache.Get("TXT_NEXTFREE"); } }
        public static string TXT_NEXTONLINEREWARD { get { return LanguageCache.Get("TXT_NEXTONLINEREWARD"); } }
        public static string TXT_NEXTONLINEREWARDHINT { get { return LanguageCache.Get("TXT_NEXTONLINEREWARDHINT"); } }
        public static string TXT_NO { get { return LanguageCache.Get("TXT_NO"); } }
        public static string TXT_NOTENOUGHBATTLETIMES { get { return LanguageCache.Get("TXT_NOTENOUGHBATTLETIMES"); } }
        public static string TXT_NOTENOUGHTOWERTIMES { get { return LanguageCache.Get("TXT_NOTENOUGHTOWERTIMES"); } }
        /// <summary>
        /// Looked up by this exact spelling of the tag. Since the literal is the key into the pack,
        /// editing it points the property at a different entry.
        /// </summary>
        public static string TXT_NOT_ENGOUGH_RESOURCE { get { return LanguageCache.Get("TXT_NOT_ENGOUGH_RESOURCE"); } }
        public static string TXT_NOT_ENOUGH_ENERGY { get { return LanguageCache.Get("TXT_NOT_ENOUGH_ENERGY"); } }
        public static string TXT_NULL { get { return LanguageCache.Get("TXT_NULL"); } }
        public static string TXT_NULLTECH { get { return LanguageCache.Get("TXT_NULLTECH"); } }
        public static string TXT_OPEN { get { return LanguageCache.Get("TXT_OPEN"); } }
        public static string TXT_PLAYERLEVELNEED { get { return LanguageCache.Get("TXT_PLAYERLEVELNEED"); } }
        public static string TXT_PLEASECHOOSEBRKHERO { get { return LanguageCache.Get("TXT_PLEASECHOOSEBRKHERO"); } }
        public static string TXT_PLEASECHOOSEBRKMAT { get { return LanguageCache.Get("TXT_PLEASECHOOSEBRKMAT"); } }
        public static string TXT_PLEASECHOOSEMERGEHERO { get { return LanguageCache.Get("TXT_PLEASECHOOSEMERGEHERO"); } }
        public static string TXT_PLEASECHOOSEMERGEMAT { get { return LanguageCache.Get("TXT_PLEASECHOOSEMERGEMAT"); } }
        public static string TXT_PROMOTE { get { return LanguageCache.Get("TXT_PROMOTE"); } }
        public static string TXT_RANKNAMEARENA { get { return LanguageCache.Get("TXT_RANKNAMEARENA"); } }
        public static string TXT_RANKNAMELEVEL { get { return LanguageCache.Get("TXT_RANKNAMELEVEL"); } }
        public static string TXT_RANKNAMEPOWER { get { return LanguageCache.Get("TXT_RANKNAMEPOWER"); } }
        public static string TXT_RANK_NOTINCLUDE { get { return LanguageCache.Get("TXT_RANK_NOTINCLUDE"); } }
        public static string TXT_REG_DUPLICATEUSERNAME { get { return LanguageCache.Get("TXT_REG_DUPLICATEUSERNAME"); } }
        public static string TXT_REG_INVALIDPSW { get { return LanguageCache.Get("TXT_REG_INVALIDPSW"); } }
        public static string TXT_REG_INVALIDUSERNAME { get { return LanguageCache.Get("TXT_REG_INVALIDUSERNAME"); } }
        public static string TXT_REG_NOTSAMEPSW { get { return LanguageCache.Get("TXT_REG_NOTSAMEPSW"); } }
        public static string TXT_REG_SUCCESS { get { return LanguageCache.Get("TXT_REG_SUCCESS"); } }
        public static string TXT_RELOGIN { get { return LanguageCache.Get("TXT_RELOGIN"); } }
        public static string TXT_REQUIRE_LEVEL { get { return LanguageCache.Get("TXT_REQUIRE_LEVEL"); } }
        public static string TXT_RESETMAX { get { return LanguageCache.Get("TXT_RESETMAX"); } }
        public static string TXT_RESETSURE { get { return LanguageCache.Get("TXT_RESETSURE"); } }
        public static string TXT_RESTCHALLENGETIME { get { return LanguageCache.Get("TXT_RESTCHALLENGETIME"); } }
        public static string TXT_RETRY { get { return LanguageCache.Get("TXT_RETRY"); } }
        public static string TXT_REWARDALREADYGET { get { return LanguageCache.Get("TXT_REWARDALREADYGET"); } }
        public static string TXT_REWARDGET { get { return LanguageCache.Get("TXT_REWARDGET"); } }
        public static string TXT_REWARD_KICK_NEXTTIME { get { return LanguageCache.Get("TXT_REWARD_KICK_NEXTTIME"); } }
        public static string TXT_REWARD_KICK_TIME { get { return LanguageCache.Get("TXT_REWARD_KICK_TIME"); } }
        public static string TXT_SECOND { get { return LanguageCache.Get("TXT_SECOND"); } }
        public static string TXT_SERVERINVALID { get { return LanguageCache.Get("TXT_SERVERINVALID"); } }
        public static string TXT_SERVERSTATUS_BUSY { get { return LanguageCache.Get("TXT_SERVERSTATUS_BUSY"); } }
        public static string TXT_SERVERSTATUS_NEW { get { return LanguageCache.Get("TXT_SERVERSTATUS_NEW"); } }
        public static string TXT_SIGNDESC { get { return LanguageCache.Get("TXT_SIGNDESC"); } }
        public static string TXT_SIGNINTIMESHINT { get { return LanguageCache.Get("TXT_SIGNINTIMESHINT"); } }
        public static string TXT_SLOTMAX { get { return LanguageCache.Get("TXT_SLOTMAX"); } }
        public static string TXT_SLOTVIPMAX { get { return LanguageCache.Get("TXT_SLOTVIPMAX"); } }
        public static string TXT_STARUNLOCKTHESKILL { get { return LanguageCache.Get("TXT_STARUNLOCKTHESKILL"); } }
        public static string TXT_TOPOWERLEVEL { get { return LanguageCache.Get("TXT_TOPOWERLEVEL"); } }
        public static string TXT_TOWERHERODEAD { get { return LanguageCache.Get("TXT_TOWERHERODEAD"); } }
        public static string TXT_TOWERNOTFINISH { get { return LanguageCache.Get("TXT_TOWERNOTFINISH"); } }
        public static string TXT_TRUEBRK { get { return LanguageCache.Get("TXT_TRUEBRK"); } }
        public static string TXT_TRUEEAT { get { return LanguageCache.Get("TXT_TRUEEAT"); } }
        public static string TXT_UNLOCK { get { return LanguageCache.Get("TXT_UNLOCK"); } }
        public static string TXT_USECOUPONBYCAPACITY { get { return LanguageCache.Get("TXT_USECOUPONBYCAPACITY"); } }
        public static string TXT_USEGEMBUYRUSH { get { return LanguageCache.Get("TXT_USEGEMBUYRUSH"); } }
        public static string TXT_USERMBBUYEVOLVE { get { return LanguageCache.Get("TXT_USERMBBUYEVOLVE"); } }
        public static string TXT_USERMBBUYRESET { get { return LanguageCache.Get("TXT_USERMBBUYRESET"); } }
        public static string TXT_VIPMONTHQUESTHINT { get { return LanguageCache.Get("TXT_VIPMONTHQUESTHINT"); } }
        public static string TXT_VIPNOTENOUGH { get { return LanguageCache.Get("TXT_VIPNOTENOUGH"); } }
        /// <summary>
        /// Same rule as the others: the tag string is copied from the property name character for
        /// character, and the pack entry is found only by that string.
        /// </summary>
        public static string TXT_WANING_USERAREHERO { get { return LanguageCache.Get("TXT_WANING_USERAREHERO"); } }
        public static string TXT_YES { get { return LanguageCache.Get("TXT_YES"); } }

        /// <summary>
        /// Builds count entries by appending an underscore and the index to tag. For example,
        /// list("TXT_COUNTRY", 4) asks for TXT_COUNTRY_0, TXT_COUNTRY_1, TXT_COUNTRY_2 and
        /// TXT_COUNTRY_3 in that order. A count of 0 gives an empty array, and a negative count
        /// makes the array allocation throw.
        /// </summary>
        private static string[] list(string tag, int count)
        {
            string[] texts = new string[count];
            for (int i = 0; i < count; i++)
            {
                // One slot is filled per index whatever LanguageCache.Get answers for that tag.
                // The array length is always count, so position i always matches the tag ending in
                // _i.
                texts[i] = LanguageCache.Get(tag + "_" + i);
            }
            return texts;
        }
    }
}
