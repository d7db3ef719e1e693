/*
 * Shows the level-up notice with the new level and energy texts. When a formation unlocks at the
 * player's current level, it also shows that formation's name. The texts start hidden; Update
 * reveals them once 1.5 seconds have passed since instantiation, and only then does the close
 * button work. A particle effect is loaded 0.1 seconds after the data is set and attached to the
 * menu background, and destory removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using ui;
using COTK;
using COTK.Controllers;
using model;
using CYMEZO;
using utils;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine.Events;

public class PopMainLevelUpManager : PopManager {
	protected const string UI_PREFAB = "PopMainLevelUpMenu";
	protected PopMainLevelUpMenu menu;
	protected GameObject window; 
	
	protected bool needRefresh = false;
	protected bool MenuLoaded = false;
	
	private float lastTime;
	
	private string labelLv;
	private string labelEnergy;
	private string labelMaxEnergy;
	
	private GameObject efx;
	
	/// <summary>
	/// Set by Update when the texts appear. Until then, close clicks are ignored.
	/// </summary>
	private bool isStart = false;
	
	public override void destory (object arg)
	{		
		if (this.efx != null)
		{
			Destroy(this.efx);
		}
		if (menu != null) {
			menu.close ();
		}
		GameObject.Destroy (this.gameObject);
	}
	
	public override void open(object arg)
	{
		if (arg != null) {
			List<object> param = (List<object>)arg;
			// Needs at least three entries, all of them strings.
			if (param[0] != null) {
				labelLv = (string) param[0];
			}
			
			if (param[1] != null) {
				labelEnergy = (string) param[1];
			}
			if (param[2] != null) {
				labelMaxEnergy = (string)param[2];				
			}
		}
		UIManager.getInstance().openUI(new string[] { UI_PREFAB }, 
				new OnOpenComplete(onOpenCompleted), 
				new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated) }, 
				anchor,
				true);
	}
	
	void onOpenCompleted (GameObject go)
	{

	}
	
	private void onInstantiated (GameObject window)
	{		
		this.window = window;
		if (this.window != null) {
			menu = window.GetComponent<PopMainLevelUpMenu> ();
			menu.registerCloseClick (OncloseClick);
					
			MenuLoaded = true;
            needRefresh = true;
			
			// Starts the 1.5-second delay. For example, if the popup is instantiated at Time.time
			// 20.0, the texts appear on the first frame after 21.5.
			lastTime = Time.time;
			
			initData ();
		}
	}
	
    private void OncloseClick(object arg)
    {
        if (isStart)
        {
            close(null);
        }
    }
	
	// Update is called once per frame
	void Update()
	{
		// needRefresh is set only after menu is assigned, so menu is non-null here.
		if (needRefresh && Time.time-lastTime > 1.5f)
		{
			menu.showTxt(true);
			needRefresh = false;
			isStart = true;
		}
	}
	
	void initData()
	{
		if (menu != null ) {
			menu.setLv(labelLv);
			menu.setEnergy(labelEnergy);
            menu.setMaxEnergy(labelMaxEnergy);
			
			string formation = string.Empty;
			
			List<FormationSource> listSource = (List<FormationSource>)SourceCache<FormationSource>.GetSourceList();
			
			// Takes the first formation whose required level equals the player's level. If none
			// matches, the formation text stays empty.
			FormationSource formationSource = listSource.Find(delegate(FormationSource f){
				return f.RequireLevel == LocalCache.Gamer.Level;		
			});
			
			if (formationSource != null)
			{
				formation = TxtConstants.TXT_UNLOCK+formationSource.Name;
			}

			menu.setFormation(formation);
			
			menu.showTxt(false);
            
            // Invoke looks the method up by its name string, so renaming initEfx would silently
            // stop the effect from loading.
            Invoke("initEfx", 0.1f);
		}
	}
	
	void initEfx()
	{
		this.efx = Instantiate(Resources.Load("FX/qizhi")) as GameObject;
		this.efx.transform.parent = menu.bg.transform;
		
		efx.transform.localPosition = Vector3.zero;
		efx.transform.localScale = Vector3.one;
	}
}
