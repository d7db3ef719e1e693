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

        [Observer(model.NotifyType.ShopUpdate)]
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
