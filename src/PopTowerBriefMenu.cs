/*
 * Previews a tower challenge: level, name, formation name and rage, both teams' hero heads, and up
 * to three battle rules. Hero heads are taken from ComponentCache and recorded in heroToRecycle as
 * they are placed. open registers OnUIClose, which pops the window and returns every recorded head
 * to the pool. Click handlers drop input unless the popup is open and always pass null to their
 * callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using ui;
using utils;
using model.hero;
using CYMEZO.Game;
using COTK.Utils;

/// <summary>
/// 玩家战报简要信息
/// </summary>
public class PopTowerBriefMenu : UIComponent
{
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonChallengeClick;
	protected OnEvent buttonChangeClick;

	public UIPanel root;
	public UILabel LabelLevel;
	public UILabel LabelName;
	public UILabel LabelFormationName;
	public UILabel LabelRage;
	public GameObject IconPos;
	public GameObject ResIcon;
	public GameObject goButton;
	public UIGrid FormationGrid;
	public UIGrid RivalFormationGrid;
	public GameObject commonBG;
	
	public UIRewardsList rewardList;
	
	public GameObject rootLimit;

	public override void open()
	{
		UIPopManager.getInstence().pushWindows(root);
		
		// OnUIClose runs once closing finishes; it undoes the push above and pools the heads.
		AddOnCloseComplete(OnUIClose);
		
		base.open();
	}
	
	private void OnUIClose()
	{
		UIPopManager.getInstence().popWindows(root);
		
		RecycleHeroes();
	}
	
	/// <summary>
	/// Every head this popup took from the pool, for both grids and the icon slot; RecycleHeroes
	/// empties it.
	/// </summary>
	private List<GameObject> heroToRecycle = new List<GameObject>();
	/// <summary>
	/// Undoes the per-use changes (tint, scale, grey) before pooling each head, so the next taker
	/// gets a neutral one. It then detaches whatever is left under both grids and clears the list.
	/// With an empty list, it only detaches.
	/// </summary>
	public void RecycleHeroes()
	{
		foreach(GameObject it in heroToRecycle)
		{

			NGUItools.SpriteChangeToColor(it, Color.white);
			
			it.transform.localScale = Vector3.one;
			
			// Deactivated before it goes back to the pool.
			it.SetActive(false);
			it.GetComponent<HeroHeadComponent>().setGrey(false);
			ComponentCache.GetInstance().Pool<HeroHeadComponent>(it);
		}
				
		RivalFormationGrid.transform.DetachChildren();
		FormationGrid.transform.DetachChildren();
		heroToRecycle.Clear();
	}
	
	public void registerChangeClick(OnEvent buttonChangeClick)
	{
		this.buttonChangeClick = buttonChangeClick;
	}
	
	public void registerChallengeClick(OnEvent buttonChallengeClick)
	{
		this.buttonChallengeClick = buttonChallengeClick;
	}
	
	public void registerCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	/// <summary>
	/// Like the other handlers, this passes null instead of the click argument.
	/// </summary>
	private void onChangeClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonChangeClick != null)
		{
			buttonChangeClick(null);
		}
		Debug.Log("onChangeClick");
	}
	
	private void onChallengeClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonChallengeClick != null)
		{
			buttonChallengeClick(null);
		}
		Debug.Log("onChallengeClick");
	}

	private void onCloseClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonCancel();
		
		if (buttonCloseClick != null)
		{
			buttonCloseClick(null);
		}
		Debug.Log("onCloseClick");
	}
	
	public void setLevel(string level)
	{
		LabelLevel.text = level;
	}
	
	public void setFormationName(string power)
	{
		LabelFormationName.text = power;
	}

	public void setName(string name)
	{
		LabelName.text = name;
	}
	
	public void setRage(string rage)
	{
		LabelRage.text = rage;
	}

	/// <summary>
	/// true restores white sprites and false greys the button; only its look changes.
	/// </summary>
	public void SetGoButtonEnable(bool goEnable)
	{
		if(goEnable)
			NGUItools.SpriteChangeToColor(goButton,Color.white);
		else
			NGUItools.SpriteChangeToGrey(goButton);
	}
	
	/// <summary>
	/// Adds one pooled head per formation entry to parent. Each entry's key is the hero to show
	/// with its HP, and a false value greys that head. Existing children of parent are not removed,
	/// so repeated calls add more heads until RecycleHeroes runs. An empty formation adds nothing
	/// but still requests a reposition.
	/// </summary>
	public void SetFormation( List<KeyValuePair<HeroContainer, bool>> formation, UIGrid parent)
	{		
		List<GameObject> list = new List<GameObject>();
		int count = formation.Count;
		while( count > 0)
		{
			count--;
			HeroHeadComponent battleFormationIconComponent = ComponentCache.GetInstance().Take<HeroHeadComponent>( parent.gameObject );
			heroToRecycle.Add(battleFormationIconComponent.gameObject);
			list.Add(battleFormationIconComponent.gameObject);
		}
		
		int i=0;
		
		foreach( GameObject it in list)
		{		
			HeroHeadComponent battleFormationIconComponent = it.GetComponent<HeroHeadComponent>();
			// list holds exactly formation.Count heads, so every index reached here is in range.
			if (formation.Count>i)
			{
				
				HeroContainer heroShow=formation[i].Key;
				
				battleFormationIconComponent.setHero(heroShow);
				HeroUtils.showHeroHp(battleFormationIconComponent, heroShow);

				if(!formation[i].Value)
				{
					battleFormationIconComponent.setGrey(true);
				}
				else
				{
					battleFormationIconComponent.setGrey(false);
				}
			}
			else
			{
				it.SetActive(false);
			}
			
			i++;
		}
		
		// Heads are parented only after they are configured, then placed at the origin at unit
		// scale.
		foreach( GameObject it in list)
		{
			it.transform.parent = parent.transform;
			it.transform.localScale = Vector3.one;
			it.transform.localPosition = Vector3.zero;
			
			NGUITools.MarkParentAsChanged(it);
			// Switching off and back on after reparenting re-runs the heads' enable handlers under
			// the new parent.
			it.SetActive(false);
			it.SetActive(true);
		}
		
		// The grid lays the heads out on its next update instead of immediately.
		parent.repositionNow = true;
	}
	
	/// <summary>
	/// Same flow as SetFormation, but each head is built from battle info. MobID is looked up
	/// through HeroHelper, a HeroContainer is built from that hero's HeroID, and HP comes from
	/// battleGamer. If the lookup returns null, the head stays without a hero but is still parented
	/// and shown. Rival heads are never greyed here.
	/// </summary>
	public void SetRivalFormation(List<BattleHeroInfo> formation, UIGrid parent, BattleGamer battleGamer)
	{		
		List<GameObject> list = new List<GameObject>();
		int count = formation.Count;
		while( count > 0)
		{
			count--;
			HeroHeadComponent battleFormationIconComponent = ComponentCache.GetInstance().Take<HeroHeadComponent>( parent.gameObject );
			heroToRecycle.Add(battleFormationIconComponent.gameObject);
			list.Add(battleFormationIconComponent.gameObject);
		}
		
		int i=0;
		
		foreach( GameObject it in list)
		{		
			HeroHeadComponent battleFormationIconComponent = it.GetComponent<HeroHeadComponent>();
			if (formation.Count>i)
			{
				var heroData = formation[i];
				var heroDataShow = HeroHelper.GetHeroByMobID(heroData.MobID);
				if (heroDataShow!=null)
				{
					HeroContainer heroShow=HeroUtils.convertToHeroContainer(heroDataShow.HeroID,0,0);
					// Rank and Level come from the battle entry after the container is built.
					heroShow.Hero.Rank=heroData.Rank;
					heroShow.Hero.Level=heroData.Level;
					battleFormationIconComponent.setHero(heroShow);
					HeroUtils.showHeroRivalHp(battleFormationIconComponent, heroShow, battleGamer);
				}
			}
			else
			{
				it.SetActive(false);
			}
			
			i++;
		}

		foreach( GameObject it in list )
		{
			it.transform.parent = parent.transform;
			it.transform.localScale = Vector3.one;
			it.transform.localPosition = Vector3.zero;
			
			NGUITools.MarkParentAsChanged(it);
			it.SetActive(false);
			it.SetActive(true);
		}
		
		parent.repositionNow = true;
	}

	/// <summary>
	/// Every rule row is blanked first, then at most three rows are filled, stopping early if fewer
	/// rows exist. Each row uses objs[0] as its label and objs[1] as its sprite. A null list counts
	/// as empty.
	/// </summary>
	public void SetRules(List<CampaignRule> totalRules, List<CampaignRule> matchedRules)
	{
		UIRefrence rule_infos = rootLimit.GetComponent<UIRefrence>();
		for(int i = 0; i < rule_infos.objs.Length; ++i)
		{
			UIRefrence rule_info = rule_infos.objs[i].GetComponent<UIRefrence>();
			rule_info.objs[0].GetComponent<UILabel>().text = string.Empty;
			rule_info.objs[1].GetComponent<UISprite>().spriteName = string.Empty;
		}

		int ruleIndex = 0;
		// Example with two total rules, the first one matched, and four rows: row 0 is white with
		// "ok", row 1 is red with "gantan", row 2 shows a default CampaignRule's description in
		// red with no sprite, and row 3 stays blank.
		for(int i = 0; i < 3; ++i)
		{
			// A row with no matching total rule describes a freshly made default rule.
			CampaignRule rule = new CampaignRule();
			if (totalRules != null && totalRules.Count > i)
				rule = totalRules[i];

			UIRefrence currentInfo = rule_infos.objs[ruleIndex].GetComponent<UIRefrence>();

			currentInfo.objs[0].GetComponent<UILabel>().text = RuleHelper.GetDescription(rule);
			if (matchedRules != null && matchedRules.Contains(rule))
			{
				currentInfo.objs[0].GetComponent<UILabel>().color = Color.white;
				currentInfo.objs[1].GetComponent<UISprite>().spriteName = "ok";
			}
			else
			{
				currentInfo.objs[0].GetComponent<UILabel>().color = Color.red;
				// The warning sprite is set only for rules that really exist, so padding rows keep
				// a blank sprite.
				if (totalRules != null && totalRules.Count > i)
					currentInfo.objs[1].GetComponent<UISprite>().spriteName = "gantan";
			}
			ruleIndex++;
			if (ruleIndex >= rule_infos.objs.Length)
				break;
		}
	}
	
	/// <summary>
	/// Reuses the head already under IconPos if there is one; otherwise it takes one from the pool
	/// and records it for recycling. Only the common background part is requested.
	/// </summary>
	public void setIcon(HeroContainer icon)
	{
		HeroHeadComponent iconComponent = null;
		
		if (IconPos.transform.childCount>0)
		{
			iconComponent = IconPos.transform.GetChild(0).gameObject.GetComponent<HeroHeadComponent>();
		}
		else
		{
			iconComponent = ComponentCache.GetInstance().Take<HeroHeadComponent>( IconPos );
			heroToRecycle.Add(iconComponent.gameObject);
		}
		
		List<HeroHeadComponent.HeroHeadPart> pack = new List<HeroHeadComponent.HeroHeadPart>();
		pack.Add(HeroHeadComponent.HeroHeadPart.commonBG);
		iconComponent.setHeadWithArgs(icon,pack);
		
		// Unparents everything under IconPos, then reattaches the chosen head at the origin and
		// unit scale, so it ends up as the only child.
		IconPos.transform.DetachChildren();
		
		iconComponent.transform.parent=IconPos.transform;
		iconComponent.transform.localPosition=Vector3.zero;
		iconComponent.transform.localScale=new Vector3(1, 1, 1);
	}
}
