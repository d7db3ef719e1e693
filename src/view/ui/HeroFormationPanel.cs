/*
 * The line-up screen (formationMenuControl). Its argument is an object[] of five: the result callback,
 * a background to borrow (or null), a flag, the formation group and the back callback (the 6-argument
 * MainUIManager.pushWindows packs the same five). It edits a working copy (newFormation) of the
 * group's saved line-up (oldFormation): each hero head sits in a drag item over its slot (groupIDs maps
 * the hero to the slot index, line * 3 + column); drags, auto fill, the formation arrows and the
 * formation list (PopFormationControl), the slot actions of a placed hero (PopHeroSetControl: lead,
 * remove, change) and the hero list window (heroFormationListControl, which edits newFormation in
 * place) all change the copy, and go saves it with DataSender.SaveFormation, then hands the result
 * callback [the background, group] (what the campaign's BattleFieldEnter and the arena read) or, without
 * one, closes. Back and close run the back callback after
 * closing. The texts: the group, the formation's name and description, the leader's leader skill, the
 * triggered chains (a chain's description while its button is held) and the heroes placed / capacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using CYMEZO.UIData;
using model;
using model.hero;
using ui;
using UnityEngine;

namespace view.ui
{
	public class HeroFormationPanel : NUIManager
	{
		protected const string PANEL_PREFAB = "UIFormationMenu";
		protected const string HEAD_PREFAB = "heroHeadPrefab";
		protected const string BG_PREFAB = "UIFullBG";

		protected GameObject windowBG;
		protected UIFormationMenu menu;
		protected HeroHeadPrefab heroList;
		protected List<GameObject> heroTable = new List<GameObject>();
		protected Dictionary<Guid, int> groupIDs = new Dictionary<Guid, int>();
		protected List<FormationHero> newFormation = new List<FormationHero>();
		protected List<FormationHero> oldFormation;
		protected OnEvent onResult;
		protected OnEvent onBack;
		protected int group = 1;
		protected int formationID;
		protected HeroContainer selectHero;
		protected List<BuffSource> chains = new List<BuffSource>();
		private bool menuLoaded;
		private bool headLoaded;

		public HeroFormationPanel() : base()
		{
		}

		public override void open(object arg)
		{
			object[] args = arg as object[];
			if (args != null)
			{
				onResult = args[0] as OnEvent;
				windowBG = args[1] as GameObject;
				if (args[3] != null)
					group = (int)args[3];
				onBack = args[4] as OnEvent;
			}
			oldFormation = LocalCache.Gamer.GetFormationHeroList(group);
			newFormation = oldFormation.Select(f => new FormationHero { HeroUniqueID = f.HeroUniqueID, LineIndex = f.LineIndex, Column = f.Column, IsLeader = f.IsLeader }).ToList();
			formationID = LocalCache.Gamer.GetFormationID(group);
			if (windowBG == null)
			{
				UIManager.getInstance().openUI(new string[] { BG_PREFAB }, null, new OnInstantiateOver[] { onBgInstantiated }, anchor, true);
			}
			else
			{
				isHasBG = true;
				onBgInstantiated(windowBG);
			}
		}

		void onBgInstantiated(GameObject windowBG)
		{
			this.windowBG = windowBG;
			if (windowBG == null)
				return;
			UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
			bg.registBackClick(onBackClick);
			bg.registCloseClick(onBackClick);
			GameManager.getInstance().pauseMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
			Invoke("openPanel", 0.01f);
		}

		void openPanel()
		{
			UIManager.getInstance().openUI(new string[] { PANEL_PREFAB, HEAD_PREFAB }, null,
				new OnInstantiateOver[] { onPanelInstantiated, onHeadInstantiated }, anchor, true);
		}

		void onPanelInstantiated(GameObject window)
		{
			if (window == null)
				return;
			menu = window.GetComponent<UIFormationMenu>();
			menu.registCloseClick(onBackClick);
			menu.registBackClick(onBackClick);
			menu.registGoClick(onGoClick);
			menu.registEmptyClick(onEmptyClick);
			menu.registAutoClick(onAutoClick);
			menu.registCancelClick(o => onCancelHeroClick(selectHero));
			menu.registFormationClick(onFormationListClick);
			menu.registChainInfoClick(o => menu.setChainBuffer(chains[int.Parse((string)o)].Description));
			menu.registChainInfoRelease(o => menu.setChainBuffer(string.Empty));
			menu.registLeftClick(o => switchFormation(-1));
			menu.registRightClick(o => switchFormation(1));
			menuLoaded = true;
			refreshTable();
		}

		void onHeadInstantiated(GameObject go)
		{
			if (go == null)
				return;
			heroList = go.GetComponent<HeroHeadPrefab>();
			headLoaded = true;
			refreshTable();
		}

		protected FormationSource getFormationSource()
		{
			return UIDataManager.getInstance().getFormationSourceList().Find(f => f.FormationID == formationID);
		}

		/// <summary>
		/// Rebuilds the heads from newFormation and redraws the slots, leader, power and chains.
		/// </summary>
		protected void refreshTable()
		{
			if (!menuLoaded || !headLoaded)
				return;
			if (heroList != null)
				heroList.freeAll();
			heroTable.Clear();
			groupIDs.Clear();
			List<HeroContainer> heroes = new List<HeroContainer>();
			int leader = -1;
			HeroContainer leaderHero = null;
			foreach (FormationHero fh in newFormation)
			{
				HeroContainer hero = HeroHelper.GetHero(LocalCache.Gamer, fh.HeroUniqueID);
				if (hero == null)
					continue;
				int slot = HeroUtils.getFormTotalIndex(fh.LineIndex, fh.Column);
				groupIDs[fh.HeroUniqueID] = slot;
				if (fh.IsLeader)
				{
					leader = slot;
					leaderHero = hero;
				}
				heroes.Add(hero);
				heroTable.Add(initHeroTableItem(hero, false));
			}
			menu.updateGroup(heroTable, groupIDs, onTableChange);
			menu.updateGridLeader(leader);
			FormationSource source = getFormationSource();
			if (source != null)
			{
				menu.setFormationName(source.Name);
				menu.setFormationBuffer(source.Description);
				menu.updateGridLock(source.SlotList);
			}
			menu.setFormationGrid(heroes.Count + "/" + LocalCache.Gamer.GetFormationCapacity());
			menu.setGroupName(group > 0 ? TxtConstants.TXT_FORMATIONTEAM + group : TxtConstants.TXT_FORMATIONARENATEAM);
			menu.setFormationPower(utils.Calculator.calculatorFormationPower(heroes));
			MobSkill skill = leaderHero == null ? null : COTK.Helpers.BattleInfoHelper.GetLeaderSkill(leaderHero.Hero.SkillList);
			menu.setTechName(skill == null ? string.Empty : skill.Data.Name);
			menu.setTechDesc(skill == null ? string.Empty : utils.LeaderSkillDescHelper.getLongDesc(skill.Data.Description));
			chains = COTK.Helpers.ChainHelper.GetTriggeredChain(heroes.Select(h => h.Hero.HeroID).ToList());
			menu.updateChainList(chains);
		}

		protected virtual GameObject initHeroTableItem(HeroContainer hcon, bool needShow)
		{
			GameObject head = heroList.getCacheObj(0);
			HeroHeadComponent hhc = head.GetComponent<HeroHeadComponent>();
			hhc.setHero(hcon);
			hhc.setClickListener(onHeroClick);
			return head;
		}

		/// <summary>
		/// A drag ended: every head's slot is read back from its drag item.
		/// </summary>
		void onTableChange(object arg)
		{
			foreach (GameObject item in heroTable)
			{
				HeroContainer hero = item.GetComponentInChildren<HeroHeadComponent>().getHero();
				int slot = item.GetComponentInChildren<UIFormationDragItem>().ownerContainer.index;
				FormationHero fh = newFormation.Find(f => f.HeroUniqueID == hero.Hero.UniqueID);
				fh.LineIndex = HeroUtils.getFormWayType(slot);
				fh.Column = HeroUtils.getFormIndex(slot);
			}
			refreshTable();
		}

		/// <summary>
		/// A placed hero's actions pop up at its slot: set (lead), cancel (remove) and change.
		/// </summary>
		protected void onHeroClick(object arg)
		{
			selectHero = (HeroContainer)arg;
			GameObject pos = menu.getPopPos(groupIDs[selectHero.Hero.UniqueID]);
			object[] args = new object[] { (OnEvent)onSetLeaderClick, (OnEvent)onCancelHeroClick, (OnEvent)onChangeHeroClick,
				pos == null ? Vector3.zero : pos.transform.position, selectHero };
			MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopHeroSetControl", args);
		}

		void onSetLeaderClick(object arg)
		{
			foreach (FormationHero fh in newFormation)
				fh.IsLeader = fh.HeroUniqueID == ((HeroContainer)arg).Hero.UniqueID;
			refreshTable();
		}

		protected void openHeroList(int slot)
		{
			UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
			bg.registBackClick(null);
			bg.registCloseClick(null);
			int[] pos = COTK.utils.FormationHelper.GetFormationPos(slot);
			object[] args = new object[] { pos[0], pos[1], newFormation, windowBG };
			MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFormationListControl", args);
		}

		/// <summary>
		/// arg is the slot index as a string; a slot that holds a hero acts as a click on that hero.
		/// </summary>
		protected virtual void onEmptyClick(object arg)
		{
			if (oldFormation == null)
				return;
			int slot = int.Parse((string)arg);
			HeroContainer hero = groupIDs.ContainsValue(slot) ? HeroHelper.GetHero(LocalCache.Gamer, groupIDs.First(p => p.Value == slot).Key) : null;
			if (hero != null)
				onHeroClick(hero);
			else
				openHeroList(slot);
		}

		protected virtual void onChangeHeroClick(object arg)
		{
			if (arg == null)
				return;
			openHeroList(groupIDs[((HeroContainer)arg).Hero.UniqueID]);
		}

		/// <summary>
		/// Takes the hero out of the line-up; the last hero stays.
		/// </summary>
		protected virtual void onCancelHeroClick(object arg)
		{
			if (arg == null || newFormation.Count <= 1)
				return;
			newFormation.RemoveAll(f => f.HeroUniqueID == ((HeroContainer)arg).Hero.UniqueID);
			if (!newFormation.Any(f => f.IsLeader))
				newFormation[0].IsLeader = true;
			selectHero = null;
			refreshTable();
		}

		protected virtual List<HeroContainer> getAutoList()
		{
			return HeroHelper.GetHerosByPower(LocalCache.Gamer);
		}

		/// <summary>
		/// Fills the open slots of the formation, in order, with the strongest heroes, up to the
		/// gamer's capacity; the first one leads.
		/// </summary>
		void onAutoClick(object arg)
		{
			FormationSource source = getFormationSource();
			if (source == null)
				return;
			List<HeroContainer> heroes = getAutoList();
			int count = Math.Min(Math.Min(LocalCache.Gamer.GetFormationCapacity(), source.SlotList.Count), heroes.Count);
			newFormation.Clear();
			for (int i = 0; i < count; i++)
			{
				newFormation.Add(new FormationHero(source.SlotList[i]) { HeroUniqueID = heroes[i].Hero.UniqueID, IsLeader = i == 0 });
			}
			refreshTable();
		}

		/// <summary>
		/// Steps to the previous or next formation the gamer's level allows; the heroes keep their
		/// order and take the new formation's open slots.
		/// </summary>
		void switchFormation(int step)
		{
			List<FormationSource> sources = UIDataManager.getInstance().getFormationSourceList().Where(f => f.RequireLevel <= LocalCache.Gamer.Level).ToList();
			if (sources.Count == 0)
				return;
			int index = sources.FindIndex(f => f.FormationID == formationID);
			setFormation(sources[(index + step + sources.Count) % sources.Count]);
		}

		void onFormationListClick(object arg)
		{
			MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopFormationControl", new List<object> { (OnEvent)onFormationSet, null });
		}

		/// <summary>
		/// arg is the name of the formation picked in the list; one above the gamer's level only
		/// tells the level it opens at.
		/// </summary>
		void onFormationSet(object arg)
		{
			FormationSource next = UIDataManager.getInstance().getFormationSourceList().Find(f => f.Name == (string)arg);
			if (next == null)
				return;
			if (next.RequireLevel > LocalCache.Gamer.Level)
			{
				TipsManager.GetInstance().ShowTips(string.Format(TxtConstants.TXT_GAMERLEVELUNLOCK, next.RequireLevel));
				return;
			}
			setFormation(next);
		}

		void setFormation(FormationSource next)
		{
			formationID = next.FormationID;
			for (int i = 0; i < newFormation.Count && i < next.SlotList.Count; i++)
			{
				FormationHero slot = new FormationHero(next.SlotList[i]);
				newFormation[i].LineIndex = slot.LineIndex;
				newFormation[i].Column = slot.Column;
			}
			refreshTable();
		}

		void onGoClick(object arg)
		{
			DataSender.SaveFormation(formationID, newFormation, group);
			if (onResult != null)
			{
				onResult(new List<object> { windowBG, group });
			}
			else
			{
				close(null);
			}
		}

		void onBackClick(object arg)
		{
			close(null);
			if (onBack != null)
			{
				onBack(null);
			}
		}

		public override void hide(object arg)
		{
			if (heroList != null)
				heroList.freeAll();
			if (menu != null)
				menu.close();
			menuLoaded = headLoaded = false;
		}

		public override void reopen(object arg)
		{
			if (windowBG != null)
				onBgInstantiated(windowBG);
		}

		public override void destory(object arg)
		{
			hide(null);
			if (heroList != null)
				heroList.close();
			if (windowBG != null && !isHasBG)
				windowBG.GetComponent<UIFullBGMenu>().close();
			GameManager.getInstance().restoreMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
			Destroy(gameObject);
		}
	}
}
