/*
 * The hero gallery that UIDataManager hands to HeroDexListManager; the screens read none of its
 * members.
 */
namespace model.hero
{
    public class HeroDex
    {
    }
}
