/*
 * Selects the gamers a group mail (SystemMail.Filter) goes to; it is not serialized and the client
 * reads none of its members.
 */
namespace CYMEZO.Game
{
    public class GamerFilter
    {
    }
}
