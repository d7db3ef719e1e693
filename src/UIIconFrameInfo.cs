/*
 * Fills a small popup with the icon, name, count line and description of either an item or a hero,
 * and scales it in and out with a tween. SetItem and SetHero each create their own icon once, then
 * reuse it and hide the other kind's icon, so one frame can switch between kinds. The count line
 * joins NGUI color tags, an owned count and, for fragments, the count a forge recipe needs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using ui;
using model.hero;

public class UIIconFrameInfo : MonoBehaviour {
		public UIPanel panel;
		public Transform iconPos;
		public UILabel iconName;
		public UILabel iconLV;
		public UILabel iconDesc;
		public TweenScale tweenScale;
		public Transform infoRoot;
		private GameObject heroIcon;
		private GameObject itemIcon;
		private float beginTime;
		private bool isVisible = false;
		private bool isPlaying = false;
		private float totalTime;
		/// <summary>
		/// Seconds for a full scale from zero to one; hiding shortens it by the current size.
		/// </summary>
		private static readonly float SCALE_DURATION = 0.1f;
		private static readonly float HEAD_SIZE = 0.8f;
        /// <summary>
        /// NGUI color tags; text after a tag takes that color until another tag changes it.
        /// </summary>
        private static readonly string Color_normal = "[fab83f]";
        private static readonly string Color_green = "[00ff00]";
        private static readonly string Color_red = "[e60012]";
		
		void Start() {
		}
	
		public void Init() {
		}
	
		public void SetItem(Item item) {
			// The icon is obtained through ComponentCache only on first use and kept for later
			// calls.
			if (itemIcon == null) {
                itemIcon = ui.ComponentCache.GetInstance().Take<EquipItemComponent>(iconPos.gameObject).gameObject;
                itemIcon.transform.localScale = Vector3.one * HEAD_SIZE;
                itemIcon.transform.localPosition = Vector3.zero;
			}
			itemIcon.SetActive(true);
			if (heroIcon != null) {
				heroIcon.SetActive(false);
			}
            
			
			EquipItemComponent iconMenu = itemIcon.GetComponent<EquipItemComponent>();
            iconMenu.setEquipItem(item, 0);
			iconMenu.nameInfo.gameObject.SetActive(false);
			iconMenu.quantityInfo.gameObject.SetActive(false);
			
            iconName.text = item.Data.Name;
            string lvText = Color_normal+model.TxtConstants.TXT_HAVE;
            int num = 0;
            // The owned count comes from the player's item list; no matching entry means zero.
            Item gamerItem = LocalCache.Gamer.ItemList.Find(u => u.ItemID == item.ItemID);
            if (gamerItem != null) {
                num = gamerItem.Number;
            }
            lvText += " " + num.ToString();
            // Only fragments show a needed count, taken from the first ItemSource whose forge
            // recipe uses this item. Owning 3 against a recipe needing 10 gives "TXT_HAVE 3/10";
            // with no recipe the "/10" part is left out.
            if (item.Data.Type == ItemType.EquipFragment || item.Data.Type == ItemType.ScrollFragment) {
                ItemSource source = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => it.ForgeReagentList.Find(re => re.ItemID == item.ItemID) != null);
                int max = 0;
                if (source != null) {
                    Reagent reagent = source.ForgeReagentList.Find(r => r.ItemID == item.ItemID);
                    if (reagent != null) {
                        max = reagent.Number;
                        lvText += "/" + max.ToString();
                    }
                }
            }
            lvText += " "+model.TxtConstants.TXT_JIAN;
			// Equipment adds its required level, tagged red when the player's level is below it
			// and green otherwise; level 8 against a requirement of 10 shows red.
			if (item.Data.Type == ItemType.Equip) {
				int reqLvl = item.Data.RequireLevel;
                string color = Color_green;
				if (LocalCache.Gamer.Level < reqLvl) {
                    color = Color_red;
				}
                lvText += " "+model.TxtConstants.TXT_REQUIRE_LEVEL + color + " " + reqLvl.ToString();
			}
			iconLV.text = lvText;
			iconDesc.text = item.Data.Description;
		}
	
		public void SetHero(HeroContainer hcon) {
			if (heroIcon == null) {
                heroIcon = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(iconPos.gameObject).gameObject;
                heroIcon.transform.localScale = Vector3.one * HEAD_SIZE;
                heroIcon.transform.localPosition = Vector3.zero;
			}
			heroIcon.SetActive(true);
			if (itemIcon != null) {
				itemIcon.SetActive(false);
			}
            HeroHeadComponent hero = heroIcon.GetComponent<HeroHeadComponent>();

            // Head parts to draw; whole heroes also get prop, fragments do not.
            List<HeroHeadComponent.HeroHeadPart> l = new List<HeroHeadComponent.HeroHeadPart>();
            l.Add(HeroHeadComponent.HeroHeadPart.Background);
            l.Add(HeroHeadComponent.HeroHeadPart.rarity);

            iconName.text = hcon.Hero.Data.Name;
            iconLV.text = "Lv." + hcon.Hero.Level;
            iconDesc.text = hcon.Hero.Data.Type.ToString();
			// Works heroes show their dialog text; other types show the localized text keyed by
			// the type's number, such as TXT_HEROTYPE_2.
			if (hcon.Hero.Data.Type == HeroType.Works) {
				iconDesc.text = hcon.Hero.Data.Dialog;
			} else {
                iconDesc.text = LanguageCache.Get("TXT_HEROTYPE_" + (int)hcon.Hero.Data.Type);
            }
			// A fragment is described by its HeroFragment item, with the level text cleared and an
			// owned/needed line built as in SetItem. A missing item only logs an error and keeps
			// the hero text.
			if (hcon.type == ContainerType.HERO_FRAGMENT) {
				ItemSource item = SourceCache<ItemSource>.GetSourceList().ToList().Find(h => h.HeroID == hcon.Hero.HeroID && h.Type == ItemType.HeroFragment);
				if (item != null) {
					iconLV.text = "";
					iconName.text = item.Name;
					iconDesc.text = item.Description;
					string lvText = Color_normal + model.TxtConstants.TXT_HAVE;
					int num = 0;
					Item gamerItem = LocalCache.Gamer.ItemList.Find(u => u.ItemID == item.ItemID);
					if (gamerItem != null) {
						num = gamerItem.Number;
					}
					lvText += " " + num.ToString();
					ItemSource source = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => it.ForgeReagentList.Find(re => re.ItemID == item.ItemID) != null);
					int max = 0;
					if (source != null) {
						Reagent reagent = source.ForgeReagentList.Find(r => r.ItemID == item.ItemID);
						if (reagent != null) {
							max = reagent.Number;
							lvText += "/" + max.ToString();
						}
					}
					lvText += " "+model.TxtConstants.TXT_JIAN;
					iconLV.text = lvText;
				} else {
					Debug.LogError("IconFrame : item not exsit");
				}
				
			} else {
				// A whole hero counts every owned copy with the same HeroID, appended after the
				// level, so level 12 with 2 copies reads "Lv.12  TXT_HAVE 2" and then the unit
				// text.
				int num = LocalCache.Gamer.HeroList.FindAll(u => u.Hero.HeroID == hcon.Hero.HeroID).Count;
				iconLV.text += ("  " + Color_normal+model.TxtConstants.TXT_HAVE + " " + num.ToString()) + " " + model.TxtConstants.TXT_JIAN;
                l.Add(HeroHeadComponent.HeroHeadPart.prop);
			}
			hero.setHeadWithArgs(hcon, l);
		}

        /// <summary>
        /// Showing grows from zero to full size in SCALE_DURATION. Hiding shrinks from the current
        /// scale, with time scaled by its x, so a half-size frame closes in 0.05 seconds at the
        /// same rate.
        /// </summary>
        public void ShowFrame(bool isVisible) {
			float totalTime;
			if (isVisible) {
				tweenScale.from = Vector3.zero;
				tweenScale.to = Vector3.one;
				tweenScale.duration = SCALE_DURATION;
				totalTime = SCALE_DURATION;
				
				tweenScale.ResetToBeginning();
				tweenScale.Play();
            } else {
				tweenScale.from = transform.localScale;
				tweenScale.to = Vector3.zero;
				tweenScale.duration = SCALE_DURATION * transform.localScale.x;
				totalTime = transform.localScale.x;
				
				tweenScale.ResetToBeginning();
				tweenScale.Play();
            }
        }
	
		public void Close() {
		}
	
		// Update is called once per frame
		void Update() {
		}
}
