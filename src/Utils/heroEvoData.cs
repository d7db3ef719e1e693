/*
 * One evolution material: the hero ID needed and whether the gamer has it.
 */
namespace utils
{
    public class heroEvoData
    {
        public int heroID;
        public bool isAvaliable;
    }
}
