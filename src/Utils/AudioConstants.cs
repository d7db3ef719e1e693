/*
 * Resource paths of the music and sound clips that AudioManager plays.
 */
namespace utils
{
    /// <summary>
    /// AudioManager keys its clip cache by these exact strings. A path that loads no clip is cached
    /// as null and plays nothing from then on, so renaming a clip's file means changing its
    /// constant as well.
    /// </summary>
    public class AudioConstants
    {
        public const string MUSIC_TOWN = "audio/music_town";
        public const string MUSIC_BATTLE = "audio/music_battle";
        public const string MUSIC_BATTLEWIN = "audio/music_battlewin";
        public const string MUSIC_BATTLELOSE = "audio/music_battlelose";
        public const string SOUND_BUTTONCLICK = "audio/sound_buttonclick";
        public const string SOUND_ENTERGAME = "audio/sound_entergame";
        public const string SOUND_EXPLEVELUP = "audio/sound_explevelup";
        public const string SOUND_FINISHIQUEST = "audio/sound_finishquest";
        public const string SOUND_GAINMONEY = "audio/sound_gainmoney";
        public const string SOUND_GAINRMB = "audio/sound_gainrmb";
        public const string SOUND_HEROEVO = "audio/sound_heroevo";
        public const string SOUND_HEROLEVELUP = "audio/sound_herolevelup";
        public const string SOUND_PLAYERLEVELUP = "audio/sound_playerlevelup";
    }
}
