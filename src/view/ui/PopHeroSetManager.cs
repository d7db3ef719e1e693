/*
 * Shows a small menu for one hero with set, change and cancel buttons, placed at a given world
 * position. open reads five slots from an object array (three callbacks, the position and the
 * hero) and then requests the prefab. Once the prefab is instantiated, the window is moved and
 * filled with the hero's name, level and power. Every button closes the pop-up first and then
 * passes the stored hero, not the click argument, to its callback.
 */
using System;
using UnityEngine;
using ui;
using utils;
using CYMEZO.Game;
using model;
using model.hero;
namespace view.ui
{
	public class PopHeroSetManager : PopManager
	{
		protected const string UI_PREFAB = "PopHeroSetMenu";

		protected PopHeroSetMenu menu;
		protected GameObject window;
	    protected OnEvent setCallBack;
	    protected OnEvent cancelCallBack;
	    protected OnEvent changeCallBack;
	    
		public Transform parent;

		protected object heroObject;
		protected Vector3 position=Vector3.zero;

		private Configuration config;

		void onOpenCompleted(GameObject go)
		{
			
		}
		
		void onInstantiated(GameObject window)
		{
			this.window = window;
			if (this.window != null)
			{
				menu = this.window.GetComponent<PopHeroSetMenu>();
				menu.registSetClick(onSetClick);
				menu.registChangeClick(onChangeClick);
				menu.registCancelClick(onCancelClick);
				menu.registCloseClick(close);
				// Uses transform.position, so the value is in world space, not relative to the
				// parent.
				this.window.transform.position=position;
				initData();
			}
		}

	    void onSetClick(System.Object arg)
		{
			close(null);
			if (setCallBack!=null)
			{
				setCallBack(heroObject);
			}
		}
		
		void onCancelClick(System.Object arg)
		{
			close(null);
			if (cancelCallBack!=null)
			{
				cancelCallBack(heroObject);
			}
		}
		
		void onChangeClick(System.Object arg)
		{
			close(null);
			if (changeCallBack!=null)
			{
				changeCallBack(heroObject);
			}
		}
		
	    void initData()
		{
			if (heroObject!=null && menu!=null)
			{
				// The stored object must be a HeroContainer, otherwise this cast throws.
				HeroContainer hero=(HeroContainer)heroObject;
				menu.setHeroName(hero.Hero.Data.Name);
				menu.setHeroLv(hero.Hero.Level);
				int power=CYMEZO.Game.Calculation.Instance().CalculateHeroPower(hero.Hero);
				menu.setPower(power);
			}
		}
		
		public override void open(System.Object arg)
		{
			config = CYMEZO.UIData.UIDataManager.getInstance().getConfig();
			if (arg == null)
			{
				// With no argument the prefab is never requested, so nothing appears.
				return;
			}
			
			object[] objs=(object[])arg;
			if (objs[0]!=null)
			{
				setCallBack=(OnEvent)objs[0];
			}
			if (objs[1]!=null)
			{
				cancelCallBack = (OnEvent)objs[1];
			}
			if (objs[2]!=null)
			{
				changeCallBack = (OnEvent)objs[2];
			}
			if (objs[3]!=null)
			{
				position = (Vector3)objs[3];
			}
			if (objs[4]!=null)
			{
				heroObject = (System.Object)objs[4];
			}
			
			UIManager.getInstance().openUI(UI_PREFAB,onOpenCompleted,onInstantiated,anchor);
		}
		
		public override void destory(System.Object arg)
		{
			if (menu!=null)
			{
				menu.close();
			}
			
			GameObject.Destroy(gameObject);
		}
	}	
}
