/*
 * Item quality levels, numbered as item rarities are (1 gray ... 6 gold).
 */
namespace UI
{
    public static class QUALITY_LEVEL
    {
        public const int ORANGE = 5;
    }
}
