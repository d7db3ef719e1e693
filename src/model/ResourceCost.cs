/*
 * A price in one of the village resources: the amount and the resource it is paid in.
 */
namespace model
{
    public class ResourceCost
    {
        private GameResource type;
        private int cost;

        public ResourceCost(GameResource type, int cost)
        {
            this.type = type;
            this.cost = cost;
        }

        public int getCost()
        {
            return cost;
        }

        public GameResource getType()
        {
            return type;
        }
    }
}
