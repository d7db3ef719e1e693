using CYMEZO.UIData;
using CYMEZO.Utils;
using UnityEngine;
using model;

namespace COTK.Game
{
    public class GlobalEventListener
    {
        private static GlobalEventListener INSTANCE = null;

        private GlobalEventListener()
        {
        }

        public static GlobalEventListener GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new GlobalEventListener();
            }
            return INSTANCE;
        }

        /// <summary>
        /// MainUIManager turns the listener off while pop-ups are open and on again when the last
        /// one closes: it is bound to the client notifier only while enabled.
        /// </summary>
        public void setEnable(bool enable)
        {
            if (enable)
            {
                ClientNotifier.Instance().Bind(this);
            }
            else
            {
                ClientNotifier.Instance().Unbind(this);
            }
        }

        [Observer(COTK.NotifyType.ShopUpdate)]
        public void OnShopUpdate(model.GameEvent evt)
        {
            int shopActiveType = (int)evt.getArgs()[0];
            if (shopActiveType == 2)
            {
                UIDataManager.getInstance().setFreeShopComing(true);
            }
        }
    }
}
