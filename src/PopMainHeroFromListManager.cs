/*
 * Shows where a hero or hero fragment can be obtained, with the hero's head icon, an owned count
 * or fragment progress, and an optional merge button. open reads two callbacks, a campaign list, a
 * HeroContainer and a merge flag. onInstantiated wires the buttons, and initData renders the view
 * from those fields. Picking an ordinary campaign closes the popup and hands that campaign to the
 * pick callback, while entries with id -3 reload the list in place. Merging sends a forge request
 * and waits for a HeroAdd notification, which then closes the popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UI;
using ui;
using utils;
using COTK;
using COTK.Controllers;
using model;
using model.hero;
using CYMEZO.Game;
using System.Linq;
using CYMEZO.UIData;
using DrasaNia.Framework;
	public class PopMainHeroFromListManager : PopManager
	{
		protected const string UI_PREFAB = "PopMainHeroFromlList";
		protected PopFormationMenu menu;
		protected GameObject window;
		
		protected OnEvent setCallBack;
		protected OnEvent closeCallBack;
		
		public Transform parent;
		private Configuration config;
		List<CampaignSource> campaignList=new List<CampaignSource>();
		HeroContainer heroContainer;
		
		/// <summary>
		/// A pooled head icon, taken once and reused across initData calls, then returned to
		/// ComponentCache in destory.
		/// </summary>
		HeroHeadComponent hero=null;
		
		/// <summary>
		/// A fragment view shows the merge button only when this is true.
		/// </summary>
		bool needMerge = false;
		
		void onOpenCompleted (GameObject go)
		{	
		}

		private void onInstantiated (GameObject window)
		{		
			this.window = window;
			if (this.window != null) {
				window.transform.localPosition=new Vector3(0,0,-3000);
				menu = window.GetComponent<PopFormationMenu> ();	
				menu.registFormSetClick (onSetClick);
				menu.registMergeClick(onMergeClick);
				menu.registCloseClick (onClose);
				initData();
			}
		}
		
		private void onMergeClick(object arg) {
			// Finds the item of type None that belongs to this hero. If there is none, the click
			// does nothing.
			ItemSource itemSource = SourceCache<ItemSource>.GetSourceList()
				.ToList().Find(it => it.Type == ItemType.None && it.HeroID == heroContainer.Hero.HeroID);
			
			if (itemSource == null)
				return;
			
			Item item = ItemHelper.createItem(itemSource.ItemID, 1);
			
			// The waiting indicator and the observer binding stay in place until ForgeHeroDone
			// runs.
			WaitingManager.getInstance().StartConnecting();
			COTK.ClientNotifier.Instance().Bind<PopMainHeroFromListManager>(this);
			DataSender.ForgeItem(item);
		}
		
		/// <summary>
		/// Runs through the binding made in onMergeClick. It removes the binding, so each binding
		/// covers one forge request only.
		/// </summary>
		[COTK.Observer(COTK.NotifyType.HeroAdd)]
		public void ForgeHeroDone(model.GameEvent evt)
		{
			WaitingManager.getInstance().StopConnecting();
			COTK.ClientNotifier.Instance().Unbind<PopMainHeroFromListManager>(this);
			close(null);
			if(this.closeCallBack != null)
			{
				this.closeCallBack(null);
			}
		}
		
		private void onClose(object arg)
		{
			close(null);
			if (this.closeCallBack != null) {
				this.closeCallBack(null);	
			}
		}

		private void onSetClick(object arg)
		{

			// The click argument must be the row index as a string. For example, "2" selects
			// campaignList[2], and an index past the end is ignored.
			int index = int.Parse((string)arg);
			
			if (index >= campaignList.Count)
				return;
			
			CampaignSource c = campaignList[index];
			
			// item go to take path
			if (c.CampaignID < 0)
			{
				//if forge 
				if (c.CampaignID == -3)
				{
					// For these entries, CategoryID is used as the hero id.
					int heroID = c.CategoryID;
					ItemSource itemSource = SourceCache<ItemSource>.GetSourceList()
						.ToList().Find(it => it.HeroID == heroID && it.Type == ItemType.None);
					
					// itemSource is used without a null check, so a matching item must exist. A
					// hero with forge reagents switches to its fragment sources and fragment
					// container; otherwise it shows the hero's campaign list.
					if (itemSource.ForgeReagentList.Count > 0)
					{
						campaignList = HeroHelper.GetHeroFragementFromStringList(heroID);
						heroContainer = HeroUtils.convertToHeroFragmentContainer(heroID);
					}
					else
					{
						campaignList = HeroHelper.GetHeroFromCampaignList(heroID);
						heroContainer = HeroUtils.convertToHeroContainer (heroID, 0, 0, null, 0);
					}
					
					// Redraws in place. The popup stays open, and the reused head icon is updated.
					initData();
				}
				
				// Any other negative id is ignored without closing.
				return;
				
			}

			close(null);
			if(this.setCallBack != null)
			{
				this.setCallBack(campaignList[index]);
			}
		}
		
		private void initData ()
		{
			if (menu != null) {
				menu.setName(heroContainer.Hero.Data.Name);
				string labelNum = string.Empty;
				// Fragments show progress as count/total, for example (7/10). When merging is
				// allowed, the button stays visible but is greyed and untouchable until the count
				// reaches the total.
				if (heroContainer.type == ContainerType.HERO_FRAGMENT)
				{
					 labelNum = "("+heroContainer.FragmentCount+"/"+heroContainer.FragmentTotal+")";
					menu.setNum(labelNum);
					
					if (needMerge)
					{
						menu.btnMerge.SetActive(true);
						if (heroContainer.FragmentCount >= heroContainer.FragmentTotal)
						{
							menu.btnMerge.collider.enabled = true;
							NGUItools.SpriteChangeToColor(menu.btnMerge, Color.white);
						}
						else
						{
							menu.btnMerge.collider.enabled = false;
							NGUItools.SpriteChangeToGrey(menu.btnMerge);
						}
					}
					else
					{
						menu.btnMerge.SetActive(false);
					}
				}
				else
				{
					// For a whole hero, the number is how many copies with this hero id the player
					// owns.
					labelNum= ""+LocalCache.Gamer.HeroList.FindAll(h => h.Hero.HeroID == heroContainer.Hero.HeroID).Count;
				
					menu.setNum(labelNum);
					menu.btnMerge.SetActive(false);
				}

				if (hero == null)
				{
					hero = ComponentCache.GetInstance().Take<HeroHeadComponent>(menu.IconPos, string.Empty);
				}
				
				List<HeroHeadComponent.HeroHeadPart> showList = new List<HeroHeadComponent.HeroHeadPart>();
				showList.Add(HeroHeadComponent.HeroHeadPart.Background);
				showList.Add(HeroHeadComponent.HeroHeadPart.rarity);
				showList.Add(HeroHeadComponent.HeroHeadPart.prop);
				
				hero.setHeadWithArgs(heroContainer,showList);
				hero.gameObject.transform.localPosition = Vector3.zero;
				hero.gameObject.transform.localScale = Vector3.one;
				
				
				// An empty list shows the hint label instead.
				if(campaignList.Count>0){
					menu.updateCampaignList(campaignList);
					NGUItools.ShowGameObject(menu.labelHint, false);
				}else{
					NGUItools.ShowGameObject(menu.labelHint, true);
				}
			}
		}
		
		public override void open(object arg)
		{
			if (arg != null) {
				List<object> param = (List<object>)arg;
				if (param[0] != null) {
					setCallBack = (OnEvent)param[0];
				}
				if (param[1] != null) {
					closeCallBack = (OnEvent)param[1];	
				}
				// All five slots are read, so the list needs at least five entries. heroContainer
				// must be supplied, because initData dereferences it.
				if (param[2] != null) {
					campaignList=(List<CampaignSource>)param[2];	
				}
				if (param[3] != null) {
					heroContainer = (HeroContainer) param[3];
				}
				if (param[4] != null) {
					needMerge = (bool) param[4];
				}
			}
			
			UIManager.getInstance().openUI(UI_PREFAB,
				new OnOpenComplete(onOpenCompleted),
				new OnInstantiateOver(onInstantiated),
				anchor);
		}
		
		public override void destory(object arg)
		{
			if (hero != null)
			{
				// The grey state is cleared before pooling, so the next user of this head icon
				// starts with normal colours.
				hero.GetComponent<HeroHeadComponent>().setGrey(false);
				ComponentCache.GetInstance().Pool<HeroHeadComponent>(hero.gameObject);
				hero = null;
			}
			
			if (menu != null) {
				menu.close();	
			}
			COTK.ClientNotifier.Instance().Unbind<PopMainHeroFromListManager>(this);
			Destroy(gameObject);
		}
		
	}
