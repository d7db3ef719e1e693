/*
 * Helpers around HeroContainer. They cover index arithmetic for three-wide formations, feed and
 * evolution cost formulas, and exp-to-level lookups through Calculation's exp curve. They also
 * build hero or fragment containers from the static source tables. The icon methods use
 * convertToHeroContainer to turn an item into a hero head, or build an equipment icon from a fresh
 * single-count item and write the stack count into a label. The HP methods scale an NGUI slider
 * and mark dead heroes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using model;
using model.hero;
using UnityEngine;
using CYMEZO.Game;
using COTK.Models;
using DrasaNia.Framework;

namespace utils
{
	public class HeroUtils
	{
		public HeroUtils()
		{
			
		}


        /// <summary>
        /// Slots are numbered three at a time: index 7 gives way type 2 here and position 1 from
        /// getFormIndex.
        /// </summary>
        public static int getFormWayType(int index) {
            return index / 3;
        }

        public static int getFormIndex(int index) {
            return index % 3;
        }
        
        /// <summary>
        /// Reverses the two methods above, so way type 2 with position 1 gives 7.
        /// </summary>
        public static int getFormTotalIndex(int waytype, int idx) {
            return waytype * 3 + idx;
        }

        /// <summary>
        /// Mirrors the position within its group of three: way type 1 with position 0 gives 5
        /// instead of 3.
        /// </summary>
        public static int getFormTableIndex(int waytype, int idx) {
            return waytype * 3 + (2 - idx);
        }


		/// <summary>
		/// Integer division drops the last two digits, so 10203 gives 102.
		/// </summary>
		public static int getHeroPrefabIndex(int heroID) {
            return heroID/100;
		}


		/// <summary>
		/// Adds up each hero's FeedExp; an empty list gives 0.
		/// </summary>
		public static int calculateFeedExp(List<HeroContainer> heroes, int calRef) {
			int feedExp = 0;
			for(int i=0; i< heroes.Count; i++) {
				HeroContainer f= heroes[i];
				feedExp += f.Hero.Data.FeedExp;
			}
			
			return feedExp;
		}
		
		/// <summary>
		/// The cost scales with the target's level and the number of heroes fed: level 10, three
		/// heroes and calRef 50 give 1500.
		/// </summary>
		public static int calculateFeedRes(List<HeroContainer> heroes, int calRef, HeroContainer hero) {
			int feedRes = 0;
			feedRes = hero.Hero.Level * heroes.Count * calRef;
			
			return feedRes;
		}


		/// <summary>
		/// Computes the same product as calculateFeedRes, but with an explicit count.
		/// </summary>
		public static int calculateEvoRes(int count, int calRef, HeroContainer hero) {
			int feedRes = hero.Hero.Level * count * calRef;
			
			return feedRes;
		}

		
		/// <summary>
		/// Scans levels upward and keeps the highest one whose threshold exp has been reached,
		/// stopping at the first threshold above exp. Exp below the level 1 threshold still returns
		/// 1, and the result never exceeds MaxLevel.
		/// </summary>
		public static int getHeroLevel(int exp, HeroContainer hero) {
			int level = 1;
			
			for(int i=1; i<= hero.Hero.MaxLevel; i++) {
				int expToReachThisLv = Calculation.Instance().GetLevelExp(i, ExpType.Curve, hero.Hero.Data.ExpCurve, hero.Hero.MaxLevel);
				if(exp < expToReachThisLv) {
					break;
				} else {
					level = i;
				}
			}
			
			return level;
		}

		/// <summary>
		/// Works like getHeroLevel, but the scan runs ten levels past MaxLevel and the curve is
		/// evaluated with MaxLevel + 10 as its cap.
		/// </summary>
		public static int getHeroBreakLevel(int exp, HeroContainer hero) {
			int breakLevel = 1;
			
			for(int i=1; i<= hero.Hero.MaxLevel + 10; i++) {
				int expToReachThisLv = Calculation.Instance().GetLevelExp(i, ExpType.Curve, hero.Hero.Data.ExpCurve, hero.Hero.MaxLevel + 10);
				if(exp < expToReachThisLv) {
					break;
				} else {
					breakLevel = i;
				}
			}
			
			return breakLevel;
		}

		public static HeroContainer convertToHeroContainer(int heroID, int heroExp = 0, int roomID = 0, CYMEZO.Game.Hero hero = null, int itemID = 0) {
			HeroUnitModel newData = createHeroData(heroID, heroExp, GameSide.defencer);
			HeroContainer container = new HeroContainer(newData, roomID);
			// Without a server hero, a fresh rank 1, level 1 hero with an empty skill list is
			// filled in. A supplied hero replaces the whole Hero object, so heroID and heroExp are
			// not written into it.
			if(hero == null) {
				container.Hero.HeroID = heroID;
				container.Hero.Exp = heroExp;
				container.Hero.Rank = 1;
				container.Hero.Level = 1;
                container.Hero.SkillList = new System.Collections.Generic.List<CYMEZO.Game.MobSkill>();
			} else {
				container.Hero = hero;
			}
			container.itemID = itemID;

			// A positive itemID whose source is a hero fragment makes this a fragment container
			// that holds one of one.
			if(itemID > 0) {
				CYMEZO.Game.ItemSource its = SourceCache<ItemSource>.GetSource(itemID);
				if(its.Type == CYMEZO.Game.ItemType.HeroFragment) {
					container.type = ContainerType.HERO_FRAGMENT;
					container.FragmentCount = 1;
					container.FragmentTotal = 1;
				}
			}


			return container;
		}

		/// <summary>
		/// Needs an ItemSource of type None for this hero with at least one forge reagent; the
		/// first reagent's Number becomes FragmentTotal. FragmentCount comes from the matching
		/// fragment item in the player's LocalCache item list, or 0 if the player holds none.
		/// </summary>
		public static HeroContainer convertToHeroFragmentContainer(int heroID) {

			ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => it.HeroID == heroID && it.Type == ItemType.None);
			HeroContainer container = convertToHeroContainer(heroID, 0, 0, itemID:0);
			container.type = ContainerType.HERO_FRAGMENT;
			Item frant_item = LocalCache.Gamer.ItemList.Find(h => h.Data.Type == ItemType.HeroFragment && h.Data.HeroID == heroID);
			ItemSource fragment_itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => it.HeroID == heroID && it.Type == ItemType.HeroFragment);

			
			if(frant_item == null) {
				container.FragmentCount = 0;
			}else {
				container.FragmentCount = frant_item.Number;
			}


			Reagent reagent = itemSource.ForgeReagentList[0];
			if(reagent != null) {
				container.FragmentTotal = reagent.Number;
			}else {
				container.FragmentTotal = 0;
			}
			return container;
		}

		/// <summary>
		/// Follows hero source to mob source to model ID; a missing HeroSource or MobSource leaves
		/// the model ID at 0.
		/// </summary>
		public static HeroUnitModel createHeroData(int id, int exp, GameSide side) {
			HeroSource heroSource = SourceCache<HeroSource>.GetSource(id);
			int mobModelId = 0;
			if(heroSource != null) {
				MobSource mobSource = SourceCache<MobSource>.GetSource(heroSource.MobID);
				if(mobSource != null) {
					mobModelId = mobSource.ModelID;
				}
			}
			HeroUnitModel newData = new HeroUnitModel(id, mobModelId, 0, 0, null);

			return newData;
		}


		/// <summary>
		/// Returns the first five entries in their current order. List.GetRange throws if the list
		/// holds fewer than five.
		/// </summary>
		public List<HeroContainer> getHeroByPower(List<HeroContainer> heroList) {
			return heroList.GetRange(0,5);
		}

		/// <returns><c>true</c>, if all hero alive was checked, <c>false</c> otherwise.</returns>
		/// <param name="containers">Containers.</param>
		public static bool checkAllHeroAlive(List<HeroContainer> containers) {
			// Returns false at the first hero with 0 HP or less; an empty list counts as all
			// alive.
			foreach(HeroContainer hero in containers) {
				int currentHp = hero.getCurrentHp();
				if(currentHp <= 0) {
					return false;
				}
			}

			return true;
		}


		
		public static void showHeroRivalHp(HeroHeadComponent head, HeroContainer container, BattleGamer battleGamer) {
			head.showHpBar(true);
			int currentHp = container.getCurrentRivalHp(battleGamer);
			int maxHp = container.getMaxHp();
			// A max HP of zero or less shows a full bar instead of dividing by zero; 300 of 1200
			// gives 0.25.
			float percent = maxHp>0?(float)currentHp / (float)maxHp:1f;
			head.hpBar.GetComponent<UISlider>().value = percent;
			// ForceUpdate makes the slider's visuals show the new value immediately.
			head.hpBar.GetComponent<UISlider>().ForceUpdate();
			if(currentHp <= 0) {
				head.setDesc(TxtConstants.TXT_HERODEAD,Color.red);
			}
		}

		public static void showHeroHp(HeroHeadComponent head, HeroContainer container) {
			head.showHpBar(true);
			int currentHp = container.getCurrentHp();
			int maxHp = container.getMaxHp();
			float percent = maxHp>0?(float)currentHp / (float)maxHp:1f;
			head.hpBar.GetComponent<UISlider>().value = percent;
			head.hpBar.GetComponent<UISlider>().ForceUpdate();
			if(currentHp <= 0) {
				head.setDesc(TxtConstants.TXT_HERODEAD,Color.red);
			}
		}

		/// <summary>
		/// child must already carry the component that matches the item kind. An item that is
		/// neither equipment nor a hero leaves child untouched.
		/// </summary>
		public static void ShowItemIcon(GameObject child, CYMEZO.Game.Item item, bool needShowNumber = true) {
			
			if(ItemHelper.IsItemType(item)) {
				EquipItemComponent equip = child.GetComponent<EquipItemComponent> ();
				// The icon is built from a single-count copy of the item, and the real stack size
				// goes into the quantity label instead.
				Item equipDateItem = ItemHelper.createItem(item.Data.ItemID, 1);
				equip.setEquipItem(equipDateItem, 1);

				if(item.Number > 1 && needShowNumber)
				{
					equip.quantityInfo.GetComponent<UILabel>().text = "x" + item.Number;
				}
				else
				{
					// The label is cleared explicitly so that a count written by an earlier call
					// does not linger.
					equip.quantityInfo.GetComponent<UILabel>().text = "";
				}
			} else if(ItemHelper.IsHeroType(item)) {

				HeroHeadComponent heroHead = child.GetComponent<HeroHeadComponent>();

				// Passing the item ID lets convertToHeroContainer mark hero fragments as fragment
				// containers.
				HeroContainer container = HeroUtils.convertToHeroContainer(item.Data.HeroID, 0, 0,
				                                                           null, item.ItemID);
				heroHead.setHero(container);
				if(item.Number > 1 && needShowNumber)
				{
					// The level label is reused for the stack count, overwriting whatever setHero
					// wrote there.
					heroHead.levelInfo.GetComponent<UILabel>().text = "x" + item.Number;
				}else
				{
					heroHead.levelInfo.GetComponent<UILabel>().text = "";
				}
			}
		}

		/// <summary>
		/// Fills the icon the same way as ShowItemIcon, but takes the component from ComponentCache
		/// and places it under parent at zero local position and unit scale. Returns null for an
		/// item of neither kind.
		/// </summary>
		public static GameObject ShowItemIconByCache(GameObject parent, CYMEZO.Game.Item item, bool needShowNumber = true) {
			GameObject child = null;
			if(ItemHelper.IsItemType(item)) {
				EquipItemComponent equip = ui.ComponentCache.GetInstance().Take<EquipItemComponent>(parent);
				child = equip.gameObject;
				Item equipDateItem = ItemHelper.createItem(item.Data.ItemID, 1);
				equip.setEquipItem(equipDateItem, 1);
				
				if(item.Number > 1 && needShowNumber)
				{
					equip.quantityInfo.GetComponent<UILabel>().text = "x" + item.Number;
				}
				else
				{
					equip.quantityInfo.GetComponent<UILabel>().text = "";
				}

				child.transform.parent = parent.transform;
				child.transform.localPosition = Vector3.zero;
				child.transform.localScale = Vector3.one;
			} else if(ItemHelper.IsHeroType(item)) {
				
				HeroHeadComponent heroHead = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(parent);
				child = heroHead.gameObject;

				HeroContainer container = HeroUtils.convertToHeroContainer(item.Data.HeroID, 0, 0,
				                                                           null, item.ItemID);
				heroHead.setHero(container);
				if(item.Number > 1 && needShowNumber)
				{
					heroHead.levelInfo.GetComponent<UILabel>().text = "x" + item.Number;
				}else
				{
					heroHead.levelInfo.GetComponent<UILabel>().text = "";
				}
				child.transform.parent = parent.transform;
				child.transform.localPosition =Vector3.zero;
				child.transform.localScale = Vector3.one;
			}
			return child;
		}
		

		
	}
}
