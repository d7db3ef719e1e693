/*
 * Shows a guild boss's rival heroes, together with the boss's counter buffs as numbered lines.
 * open unpacks the hero list and the GuildBossSource, and openUI builds two prefabs: the menu
 * window and a hero list. Each instantiation callback sets its own flag, and the two can finish in
 * either order. Update waits for both flags plus needRefresh, then calls initHeroList once. That
 * call fills the RecycleList, lifts the hero panel above the menu and writes the buff text.
 */
using System;
using System.Collections.Generic;
using model.hero;
using UnityEngine;
using System.Collections;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace view.ui
{
    public class PopGuildBossRivalManager : PopManager
    {
        protected const string UI_PREFAB = "PopGuildBossRivalMenu";
        protected const string HEROITEM_PREFAB = "sellHeroList";
        protected PopGuildJoinMenu menu;
        protected GameObject window;
        protected OnEvent confirmCallBack;
        public Transform parent;
        protected List<model.hero.HeroContainer> heroRivalList;
        protected int resNum;		
        protected HeroList heroMenu;
        protected RecycleList heroList;
        protected bool HeadLoaded = false;
        protected bool MenuLoaded = false;
        protected bool needRefresh = false;
        private CYMEZO.Game.GuildBossSource guildBoss;
        protected void onOpenCompleted(GameObject go)
        {

        }

        void Update()
        {
            // Both flags must be set, because initHeroList needs both menu and heroMenu; clearing
            // needRefresh keeps it to a single run.
            if (needRefresh && MenuLoaded && HeadLoaded)
            {
                needRefresh = false;
                initHeroList();
            }
        }

        protected void onInstantiated(GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                // The window is placed at z -3000, the same depth the other pop-ups in this
                // feature use.
                this.window.transform.localPosition = new Vector3(0f, 0f, -3000f);
                menu = this.window.GetComponent<PopGuildJoinMenu>();
                menu.registCloseClick(close);
                MenuLoaded = true;
                needRefresh = true;
            }
        }

        protected void onHeroItemInstantiated(GameObject heroItem)
        {
            if (heroItem != null)
            {
                heroMenu = heroItem.GetComponent<HeroList>();
                // The hero list prefab is also placed at z -3000, and its RecycleList gets this
                // class's row builder before any content is set.
                heroItem.transform.localPosition = new Vector3(0, 0, -3000);
                RecycleList recycleList = heroItem.GetComponentInChildren<RecycleList>();
                recycleList.setTransformFunction(transToGameobject);
                heroList = recycleList;
                HeadLoaded = true;
            }
        }

        protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
        {
			cacheIdx = 0;
            if (obj is HeroContainer)
            {
                cacheIdx = 0;
                Queue<GameObject> cache = caches[0];
                if (cache.Count > 0)
                {
                    GameObject item = cache.Dequeue();
                    HeroContainer binfo = (HeroContainer)obj;
                    // Pooled heads are reused, so each one is reset: not greyed, showing only
                    // background and name, and with no click listener.
                    item.GetComponent<HeroHeadComponent>().setGrey(false);
                    List<HeroHeadComponent.HeroHeadPart> parts = new List<HeroHeadComponent.HeroHeadPart>();
                    parts.Add(HeroHeadComponent.HeroHeadPart.Background);
                    parts.Add(HeroHeadComponent.HeroHeadPart.name);
                    item.GetComponent<HeroHeadComponent>().setHeadWithArgs(binfo, parts);
                    item.GetComponent<HeroHeadComponent>().setClickListener(null);
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// The pop-up closes first, and only then is arg forwarded to the callback, if one was set.
        /// </summary>
        private void onConfirmClick(object arg)
        {
            close(null);
            if (confirmCallBack != null)
            {
                confirmCallBack(arg);
            }
        }

        protected void initHeroList()
        {
            if (heroMenu != null && menu != null)
            {
                this.heroList.setContent(heroRivalList);
                UIPanel panel = heroMenu.transform.GetComponentInChildren<UIPanel>();
                // The hero list panel is drawn 20 depth steps above the menu root so the heads
                // appear over the window.
                panel.depth = menu.root.depth + 20;
                if (guildBoss != null && guildBoss.CounterBuffList.Count > 0)
                {
                    string nameStr = string.Empty;
                    // Each buff id is resolved through the SkillSource cache, and only the text
                    // before the first '|' is kept, numbered from 1 and one per line. For example,
                    // descriptions "A|x" and "B" give "1.A\n2.B\n".
                    for (int i = 0; i < guildBoss.CounterBuffList.Count; i++)
                    {
                        CYMEZO.Game.SkillSource buff = SourceCache<SkillSource>.GetSource(guildBoss.CounterBuffList[i]);
                        string[] desArr = buff.Description.Split('|');
                        nameStr += (i+1) + "." + desArr[0]+"\n";
                    }
                    menu.setTimes(nameStr);
                }
                else
                {
                    menu.setTimes(string.Empty);
                }
            }
        }


        public virtual void openUI(List<model.hero.HeroContainer> heroRivalList)
        {
            this.heroRivalList = heroRivalList;
            String[] uiNames = { UI_PREFAB , HEROITEM_PREFAB};
            global::ui.OnInstantiateOver[] overs = { onInstantiated, onHeroItemInstantiated };
            global::ui.UIManager.getInstance().openUI(uiNames, this.onOpenCompleted, overs, anchor, true);
        }

        public override void open(System.Object arg)
        {
            // If arg or its first entry is null, an empty hero list is shown.
            List<HeroContainer> heroRivalList = new List<HeroContainer>();
            if (arg != null)
            {
                List<object> args = (List<object>)arg;
                if (args[0] != null) { heroRivalList = (List<HeroContainer>)args[0]; }
                if (args[1] != null) { guildBoss = (CYMEZO.Game.GuildBossSource)args[1]; }
            }
            openUI(heroRivalList);
        }

        /// <summary>
        /// Both prefabs are closed before this manager's own object is destroyed.
        /// </summary>
        public override void destory(object arg)
        {
            if (heroMenu != null)
            {
                heroMenu.close();
            }
            if (menu != null)
            {
                menu.close();
            }
            GameObject.Destroy(gameObject);
        }
    }
}
