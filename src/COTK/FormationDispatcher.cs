/*
 * Broadcasts a FormationUpdate notification when the server renews the lineup, leaving listeners
 * to read the current lineup themselves.
 */
using CYMEZO.Game;
using DrasaNia.Framework;
using model;

namespace COTK
{
    public static class FormationDispatcher
    {
        public static void RenewFormation( Message msg )
        {
            LocalGamer gamer = LocalCache.Gamer;

            ClientNotifier.Instance().NotifyAll(NotifyType.FormationUpdate, null);
        }
    }
}
