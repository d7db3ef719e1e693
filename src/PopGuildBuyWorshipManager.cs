/*
 * Offers the normal and the premium (Supper) daily worship purchases, showing each one's cost, the
 * energy it gives and today's remaining uses. open stores two callbacks and builds the prefab.
 * onInstantiated wires the back, use and chain buttons, binds to the notifier and fills the
 * labels. The use and chain buttons close the pop-up and then call the caller's callback. destory
 * unbinds and removes any floating labels created by showEfxLabel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using efx;
using CYMEZO.Game;

    public class PopGuildBuyWorshipManager : PopManager
    {
        protected const string UI_PREFAB = "PopGuildBuyWorship";
        protected PopArenaBuyTimes menu;
        protected GameObject window;		
        protected bool needRefresh = false;
        protected bool MenuLoaded;
        private OnEvent buttonUseClick;
        private OnEvent buttonChainClick;
        /// <summary>
        /// Holds the floating labels made by showEfxLabel, so that destory can remove them.
        /// </summary>
        private List<PopLabelEffect> labelEffectList = new List<PopLabelEffect>();
        /// <summary>
        /// A queue of energy amounts that laterShowEquipLabel consumes one at a time.
        /// </summary>
        private List<int> moneyList = new List<int>();

        public override void destory(object arg)
        {
            COTK.ClientNotifier.Instance().Unbind<PopGuildBuyWorshipManager>(this);
            moneyList.Clear();
            if (labelEffectList.Count > 0)
            {
                // Each label that still exists is destroyed before the list is cleared, so no
                // label stays on screen after the pop-up is gone.
                foreach (PopLabelEffect effect in labelEffectList)
                {
                    if (effect != null)
                    {
                        effect.DestroyLabel();
                    }
                }
            }
            labelEffectList.Clear();
            if (menu != null)
            {
                menu.close();
            }
            GameObject.Destroy(gameObject);
        }

        public override void open(object arg)
        {
            if (arg != null)
            {
                // arg must hold at least two entries: the use callback at index 0 and the chain
                // callback at index 1.
                List<object> objs = (List<System.Object>)arg;
                if (objs[0] != null) { buttonUseClick = (OnEvent)objs[0]; }
                if (objs[1] != null) { buttonChainClick = (OnEvent)objs[1]; }
            }
            String[] uiNames = { UI_PREFAB };
            ui.OnInstantiateOver[] overs = { onInstantiated };
            ui.UIManager.getInstance().openUI(uiNames, this.onOpenCompleted, overs, anchor, true);
        }

        private void onOpenCompleted(GameObject go)
        {
        }

        private void onInstantiated(GameObject window)
        { 
            this.window = window;
            if (this.window != null)
            {
                menu = this.window.GetComponent<PopArenaBuyTimes>();
                menu.registerBackClick(onBackClick);
                menu.registerUseClick(onUseClick);
                menu.registerChainClick(onChainClick);
                MenuLoaded = true;
                needRefresh = true;
                // This binding is released in destory.
                COTK.ClientNotifier.Instance().Bind<PopGuildBuyWorshipManager>(this);
                initData();
            }
        }

        private void initData()
        {
            if (menu != null)
            {
                int cost = GuildHelper.GetLikeCost(LikeType.Normal);
                int energy = GuildHelper.GetLikeEnergy(LikeType.Normal);
                menu.setCost(cost+String.Empty, Color.white);
                menu.setNum(energy+String.Empty, Color.white);
                int costSuper = GuildHelper.GetLikeCost(LikeType.Supper);
                int energySuper = GuildHelper.GetLikeEnergy(LikeType.Supper);
                menu.setChainCost(costSuper + string.Empty, Color.white);
                menu.setChainNum(energySuper + string.Empty);
                // Remaining uses are the daily maximum minus today's like entries, e.g. a maximum
                // of 5 with 2 entries shows "3" against "5"; the value is not clamped.
                int num = GlobalVar.DailyMaxLikeTimes - LocalCache.Gamer.GuildData.DailyLikeList.Count;
                int maxNum = GlobalVar.DailyMaxLikeTimes;
                menu.setTodayNum(num + string.Empty, Color.white);
                menu.setTodayMaxNum(maxNum + string.Empty);
            }
        }

        private void onBackClick(object arg)
        {
            close(null);
        }

        private void onUseClick(object arg)
        {
            // The pop-up is closed before the callback runs, so the callback works after this menu
            // is gone.
            close(null);
            if (buttonUseClick != null)
            {
                buttonUseClick.Invoke(null);
            }
        }

        private void onChainClick(object arg)
        {
            close(null);
            if (buttonChainClick != null)
            {
                buttonChainClick.Invoke(null);
            }
        }

        private void laterShowEquipLabel()
        {
            // Shows the first queued amount, removes it, and schedules itself by name 0.3 s later
            // until the queue is empty. For example, [10, 20] gives two labels 0.3 s apart.
            if (moneyList.Count <= 0)
                return;
            int value = moneyList[0];
            showEfxLabel(value);
            moneyList.RemoveAt(0);
            this.Invoke("laterShowEquipLabel", 0.3f);
        }

        private void showEfxLabel(int num)
        {
            // The label reads the get text plus the localized energy name, and NGUI color markup
            // tints the "+num" part.
            string name = model.TxtConstants.TXT_GET + LanguageCache.Get(GameValueType.Energy.ToString()) +" [f1e405]+"+num+"[-]";
            DepthRecorder record = new DepthRecorder();
            // The rising label is drawn at depth 50 on the menu's layer, attached under the menu
            // transform.
            record.depth = 50;
            PopLabelEffect labelEffect = new PopLabelEffect(PopLabelEffect.POP_STYLE.ATTR_RISE, name, this.menu.transform, Vector3.zero, record, null, Color.white, this.menu.gameObject.layer, this.menu.transform);
            labelEffectList.Add(labelEffect);
        }
    }
