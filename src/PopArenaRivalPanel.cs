/*
 * Shows a rival player's portrait, name, rank, power, level and team, with an optional challenge
 * button. open loads three prefabs together: the menu and two head-icon prefab holders, each
 * reported by its own instantiation callback that sets a loaded flag. Update waits until all three
 * flags and needRefresh are set, then fills the portrait and team once. A challenge click hands
 * the stored rival back through the callback given to open.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopArenaRivalPanel : PopManager
{
	protected const string UI_PREFAB = "PopArenaRivalMenu";
	protected const string HEROITEM_PREFAB = "heroSmallHeadPrefab";
	protected const string HEROBIGITEM_PREFAB = "heroHeadPrefab";

	protected PopArenaRivalMenu menu;
	protected GameObject window;
	
	/// <summary>
	/// heroList and heroBigList supply the prefab arrays heroItems and heroBigItems; only element 0
	/// of each is ever instantiated.
	/// </summary>
	protected HeroHeadPrefab heroList;
	protected GameObject[] heroItems;
	protected HeroHeadPrefab heroBigList;
	protected GameObject[] heroBigItems;

	protected bool needRefresh;
	protected bool MenuLoaded;
	protected bool HeadLoaded;
	protected bool HeadBigLoaded;

	private CYMEZO.Game.ArenaGamerDisplay target;
	private OnEvent buttonChallengeClick;
	private bool isChallenge = true;
	
	private string power;
	/// <summary>
	/// type selects the rank caption and formation label in onInstantiated: 0 gives the level
	/// caption, 1 the power caption, and anything else, including the default 2, the arena caption
	/// with the defence formation label.
	/// </summary>
	private int type = 2;

	public PopArenaRivalPanel ()
	{
	}

	public override void destory (object arg)
	{
		if (this.heroList != null) {
			this.heroList.close ();
		}
		if (this.heroBigList != null) {
			this.heroBigList.close ();
		}
		if (this.menu != null) {
			this.menu.close ();
		}
		GameObject.Destroy (base.gameObject);
	}

	public override void open (object arg)
	{
		if (arg != null) {
			// A non-null arg must be a list of at least five entries in this order: rival,
			// challenge callback, isChallenge, power text and type; a null entry keeps the field's
			// current value.
			List<object> args = (List<object>)arg;
			if (args [0] != null) {
				this.target = (CYMEZO.Game.ArenaGamerDisplay)args [0];
			}
			if (args [1] != null) {
				this.buttonChallengeClick = (OnEvent)args [1];
			}
			if (args [2] != null) {
				this.isChallenge = (bool)args [2];
			}
			if (args [3] != null) {
				this.power = (string)args [3];
			}
			if (args [4] != null) {
				this.type = (int)args [4];
			}
		}
		// The three OnInstantiateOver callbacks line up with the three prefab names by position.
		ui.UIManager.getInstance ().openUI (new string[] { UI_PREFAB, HEROITEM_PREFAB, HEROBIGITEM_PREFAB }, new ui.OnOpenComplete (this.onOpenCompleted), new ui.OnInstantiateOver[] {
			new ui.OnInstantiateOver(this.onInstantiated),
			new ui.OnInstantiateOver(this.onHeroItemInstantiated),
			new ui.OnInstantiateOver(this.onHeroBigItemInstantiated),
		}, this.anchor, true);
	}

	public override void reopen (object arg)
	{
		if (this.menu != null) {
			this.menu.transform.localPosition = Vector3.zero;
		}
	}

	public override void hide (object arg)
	{
		if (this.menu != null) {
			// Hiding moves the menu 3000 units up rather than deactivating it; reopen puts it back
			// at the origin.
			this.menu.transform.localPosition = new Vector3 (0, 3000, 0);
		}
	}

	private void Update ()
	{
		// Runs initData and initFormation once, and only after the menu and both head prefabs have
		// loaded, because they read heroBigItems and heroItems; needRefresh is then cleared.
		if (this.needRefresh && this.MenuLoaded && this.HeadLoaded && this.HeadBigLoaded) {
			this.initData ();
			this.initFormation ();
			this.needRefresh = false;
		}
	}

	private void onOpenCompleted (GameObject go)
	{

	}

	private void onHeroItemInstantiated (GameObject heroItem)
	{
		if (heroItem != null) {
			this.heroList = heroItem.GetComponent<HeroHeadPrefab> ();
			this.heroItems = this.heroList.atlasPrefab;
			this.HeadLoaded = true;
		}
	}
	
	private void onHeroBigItemInstantiated (GameObject heroItem)
	{
		if (heroItem != null) {
			this.heroBigList = heroItem.GetComponent<HeroHeadPrefab> ();
			this.heroBigItems = this.heroBigList.atlasPrefab;
			this.HeadBigLoaded = true;
		}
	}

	private void onInstantiated (GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			this.menu = this.window.GetComponent<PopArenaRivalMenu> ();
			this.menu.registerCloseClick (new OnEvent (this.close));
			this.menu.registerChallengeClick (new OnEvent (this.onChallengeClick));
			this.MenuLoaded = true;
			this.needRefresh = true;
			if (this.isChallenge) {
				utils.NGUItools.ShowGameObject (this.menu.buttonChallenge, true);
			} else {
				utils.NGUItools.ShowGameObject (this.menu.buttonChallenge, false);
			}
			
			utils.NGUItools.ShowGameObject (this.menu.labelFormation, false);
			utils.NGUItools.ShowGameObject (this.menu.labelDefenceFormation, false);
			
			if (type == 0) {
				utils.NGUItools.ShowGameObject (this.menu.labelFormation, true);
				this.menu.setRankName (model.TxtConstants.TXT_RANKNAMELEVEL);
			} else if (type == 1) {
				utils.NGUItools.ShowGameObject (this.menu.labelFormation, true);
				this.menu.setRankName (model.TxtConstants.TXT_RANKNAMEPOWER);
			} else {
				utils.NGUItools.ShowGameObject (this.menu.labelDefenceFormation, true);
				this.menu.setRankName (model.TxtConstants.TXT_RANKNAMEARENA);
			}
			
			// Blanks the text fields so they stay empty until Update fills them.
			this.menu.setName (string.Empty);
			this.menu.setRank (string.Empty);
			this.menu.setPower (string.Empty);
			this.menu.setLevel (string.Empty);
		}
	}

	private void initData ()
	{
		if (this.menu != null) {
			GameObject go = (GameObject)GameObject.Instantiate (heroBigItems [0]);
			if (go != null) {
				HeroHeadComponent hhc = go.GetComponent<HeroHeadComponent> ();
				// The big portrait shows the leader taken from the rival's BattleHeroList, and its
				// collider is turned off.
				model.hero.HeroContainer hcont = HeroHelper.GetHeroListLeaderByBattleInfo (target.BattleHeroList);
				
				hhc.setHeadWithArgs (hcont);
				go.collider.enabled = false;
				this.menu.setIcon (go);
			}
			this.menu.setName (target.Name);
			this.menu.setRank (target.Rank + "");
		}
	}
	
	private void initFormation ()
	{
		if (this.menu != null) {
			List<model.hero.HeroContainer> conts = HeroHelper.GetHeroListByBattleInfo (target.BattleHeroList);
			List<GameObject> gos = new List<GameObject> ();
			foreach (model.hero.HeroContainer c in conts) {
				GameObject go = (GameObject)GameObject.Instantiate (heroItems [0]);
				HeroHeadComponent hhc = go.GetComponent<HeroHeadComponent> ();
				hhc.setHero (c);
				gos.Add (go);
			}
			this.menu.updateFormation (gos);
			// Power comes from the string passed to open rather than from target; if none was
			// passed it stays null.
			this.menu.setPower (this.power);
			this.menu.setLevel (target.Level + "");
		}
	}

	private void onChallengeClick (object arg)
	{
		if (this.buttonChallengeClick != null) {
			// Passes the rival being shown, not the click arg, to the callback given to open.
			this.buttonChallengeClick (target);
		}
	}
}
