/*
 * The fury rules a battle starts from (Configuration.GetFuryConfig): the most fury a side can
 * hold, how fast it grows, and the fury a side starts with in PVE and in PVP.
 */
namespace model
{
    public class FuryConfig
    {
        public int MaxFury;
        public float FuryIncre;
        public int InitPVEFury;
        public int InitPVPFury;
    }
}
