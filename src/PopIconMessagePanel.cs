/*
 * Shows a single reward entry as a resource, hero or equipment icon with its name and description,
 * along with a times hint and a VIP button. open reads the reward, a close callback and a times
 * count from a list, then requests the message box, the hero-head prefab and the equipment prefab.
 * Each instantiate callback sets its own loaded flag. Update calls refreshData only when all three
 * flags are set, because the hero and equipment icons come from those prefabs' caches.
 */
using System;
using System.Collections.Generic;
using ui;
using model;
using UnityEngine;
using utils;
using DrasaNia.Framework;
using CYMEZO.Game;

public class PopIconMessagePanel:PopManager
{
	protected const string UI_PREFAB = "UIIconMessageBox";
	protected const string HEROITEM_PREFAB = "heroHeadPrefab";
	protected const string EQUIPITEM_PREFAB = "equipItemPrefab";
	
	protected PopIconMessageMenu menu;
	protected GameObject window;
	
	protected GameObject[] heroItems;
	protected  GameObject playerHead;
	
	protected GameObject [] equipItems;

	
	protected HeroHeadPrefab heroList;
	protected EquipItemPrefab equipMergeList;
	
	protected bool needRefresh = false;
	
	protected bool MenuLoaded = false;
	protected bool HeadLoaded = false;
	protected bool ItemLoaded = false;
	
	protected OnEvent buttonClose;

	private RewardSource reward;
	
	private List<ItemReward> ItemRewards=new List<ItemReward>();
	private List<GameValue> ResRewards=new List<GameValue>();

	private int times;
	

	void Update()
	{
		// refreshData runs before the flag is cleared, so if it throws, needRefresh stays true and
		// Update tries again next frame.
		if (needRefresh && MenuLoaded && HeadLoaded && ItemLoaded)
		{
			refreshData();
			needRefresh = false;
		}
	}
	
	public override void destory(System.Object arg)
	{
		if (menu != null)
		{
			menu.close();
		}
		if(heroList!=null)
		{
			heroList.freeAll();
			heroList.close();
		}
		if(equipMergeList!=null)
		{
			equipMergeList.freeAll();
			equipMergeList.close();
		}

		GameObject.Destroy(gameObject);
	}
	
	public override void open(System.Object arg)
	{
		if (arg!=null)
		{
			List<System.Object> objs=(List<System.Object>)arg;
			if (objs[0]!=null)
			{
				reward = (RewardSource)objs[0];	
			}
			if (objs[1]!=null)
			{
				buttonClose  = (OnEvent)objs[1];
			}
			if (objs[2]!=null)
			{
				times=(int)objs[2];
			}
		}
		UIManager.getInstance().openUI(new string[]{UI_PREFAB,HEROITEM_PREFAB,EQUIPITEM_PREFAB},onOpenCompleted,
		new OnInstantiateOver[]{onInstantiated,onHeroItemInstantiated,onEquipItemInstantiated},this.anchor,true);
	}
	
	void onOpenCompleted(GameObject go)
	{
		
	}
	
	/// <summary>
	/// Confirm hands the reward to buttonClose, but only after all three prefabs have loaded; this
	/// handler does not close the pop-up itself.
	/// </summary>
	private void onCloseClick(System.Object arg)
	{
		if (MenuLoaded && HeadLoaded && ItemLoaded && buttonClose != null)
		{
			buttonClose(reward);
		}
	}
	
	void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<PopIconMessageMenu>();
			
			menu.registerConfirmClick(onCloseClick);
			menu.registerCloseClick(close);
			MenuLoaded = true;
			needRefresh = true;
			
			// VIP details are set at once rather than in refreshData, and name and description
			// stay empty until refreshData fills them.
			menu.setVip(reward.RelatedValue);
			menu.setIconName(string.Empty);
			menu.setIconDesc(string.Empty);
			// The VIP button shows when the player is below the reward's level, for example VIP 2
			// against a RelatedValue of 3.
			if(LocalCache.Gamer.VIPLevel < reward.RelatedValue)
			{
				NGUItools.ShowGameObject(menu.btnVip, true,0);
			}
			else
			{
				NGUItools.ShowGameObject(menu.btnVip, false,0);
			}
		}
	}
	
	void onHeroItemInstantiated(GameObject heroItem)
	{
		if (heroItem != null)
		{
			heroList = heroItem.GetComponent<HeroHeadPrefab>();
			heroItems = heroList.atlasPrefab;
			HeadLoaded = true;
		}
	}
	
	void onEquipItemInstantiated(GameObject equipItem)
	{
		if (equipItem != null)
		{
			equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
			equipItems = equipMergeList.atlasPrefab;
			ItemLoaded = true;
		}
	}
	
	protected void refreshData()
	{
		if (menu!=null)
		{
		
			// Only the last two digits of times fill the placeholder, so 105 shows as 5.
			menu.LabelTimes.text = TxtConstants.TXT_SIGNINTIMESHINT.Replace("|",(times% 100) + "");
			
			heroList.freeAll();
			equipMergeList.freeAll();
			
			heroList.transform.GetComponent<UIPanel>().depth = menu.GetComponent<UIPanel>().depth;	
			equipMergeList.transform.GetComponent<UIPanel>().depth = menu.GetComponent<UIPanel>().depth;	
					
			int heroNum = 0;
			ResRewards=reward.RewardValueList;
			ItemRewards=reward.RewardItemRewardList;
			// Resource rewards take priority: if any exist, only the first is shown and item
			// rewards are ignored; otherwise the first hero reward and then the first equipment
			// reward are used.
			if(ResRewards.Count > 0)
			{
				List<GameObject> objs = new List<GameObject>();
				foreach(GameValue value in ResRewards)
				{
					GameObject iconGo=GameObject.Instantiate(menu.IconItem) as GameObject;
					UISprite spr=iconGo.GetComponent<UISprite>();
					spr.spriteName=MenuData.ResName[(int)value.Type];
					UIRefrence refenrence=iconGo.GetComponent<UIRefrence>();
					UILabel lab=(UILabel)refenrence.objs[0].GetComponent<UILabel>();
					lab.text=""+value.Value;
					
					menu.setIcon(iconGo);
					// The name is the localized type name, then "x", then the amount, so an amount
					// of 50 ends in "x50".
					menu.setIconName(LanguageCache.Get(value.Type.ToString()) + "x" + value.Value);
					menu.setIconDesc(""+value.Value);
					
					break;
				}
			}
			else if(ItemRewards.Count > 0)
			{
				//hero
				List<ItemReward> HeroRewards=ItemHelper.getHeroRewards(ItemRewards);
				foreach(ItemReward heroReward in HeroRewards)
				{
					GameObject heroGo=heroList.getCacheObj(0);
					HeroHeadComponent hero= heroGo.GetComponent<HeroHeadComponent>();
					ItemSource source=SourceCache<ItemSource>.GetSource(heroReward.ItemID);
					// The container is built from the real ID that ItemHelper derives from the
					// reward, with the reward's item ID passed as the last argument.
					HeroContainer heroCont=HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(heroReward),0,0,null,heroReward.ItemID);
					
					hero.setHero(heroCont);
					hero.setLabel(string.Empty,Color.white);
					menu.setIcon(heroGo);
					menu.setIconName(heroCont.Hero.Data.Name+"x"+heroReward.Number);
					// Hero fragments use the item's own description; whole heroes use the hero's
					// description.
					if(source.Type == ItemType.HeroFragment)
					{
						menu.setIconDesc(source.Description);
					}
					else
					{
						menu.setIconDesc(heroCont.Hero.Data.Description);
					}
					break;
				}
				
				//equip
				List<ItemReward> equipRewards=ItemHelper.getItemRewards(ItemRewards);
				// Runs after the hero block, so when both kinds exist the equipment's setIcon,
				// setIconName and setIconDesc calls come last.
				foreach(ItemReward equipReward in equipRewards)
				{
					GameObject equipGo=equipMergeList.getCacheObj(0);
					EquipItemComponent eqp=equipGo.GetComponent<EquipItemComponent>(); 
					Item item = ItemHelper.createItem(ItemHelper.getItemRewardRealID(equipReward),1); 
						
					eqp.setEquipItem(item,1);
					eqp.setLabel(string.Empty,Color.white);
					eqp.setNameLabel(string.Empty,Color.white);
					menu.setIcon(equipGo);
					menu.setIconName(item.Data.Name + "x" + equipReward.Number);
					menu.setIconDesc(item.Data.Description);
					break;
				}
			}
		}
		
		
	}
}
