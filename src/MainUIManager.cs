/*
 * A lazily created singleton that runs the screen's windows. Full menus sit on a stack: pushing
 * hides the top menu, and popping destroys it and reopens the next one. Pop-ups sit in a list over
 * the menus, and a FIFO queue lets queued pop-ups appear one at a time. Every window is loaded
 * from Resources by its path, parented to the "Anchor center" object and found again by comparing
 * paths. Whenever nothing is left open in the main scene, the closing methods check for broadcasts
 * and introductions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using model;

public class MainUIManager {
	/// <summary>
	/// Pairs the prefab path with its manager so that popWindows and checkAlreadyTop can match
	/// windows by path.
	/// </summary>
	public struct MenuInfo{
		public string uiname;
		public IUIManager mgr;
		public MenuInfo(string uiname, IUIManager mgr){
			this.uiname = uiname;
			this.mgr = mgr;
		}
	}

	/// <summary>
	/// A queued pop-up request kept until it is the pop-up's turn.
	/// </summary>
	public struct MenuPopProp{
		public string uiname;
		public object arg;
		public MenuPopProp(string uiname, object arg){
			this.uiname = uiname;
			this.arg = arg;
		}
	}

	protected const string ANCHOR = "Anchor center";
	protected const string UICAMERA = "UICamera";

	protected static MainUIManager instence;

	protected GameObject parent;
	protected GameObject UICamera;

	protected Stack<MenuInfo> menuList = new Stack<MenuInfo>();
	protected List<PopManager> popList = new List<PopManager>();

	/// <summary>
	/// The head is the queued pop-up currently shown, and the later entries wait behind it.
	/// </summary>
	protected Queue<MenuPopProp> popMenuCache = new Queue<MenuPopProp>();

	public MainUIManager(){

	}

	public static MainUIManager getInstence(){
		if(instence == null){
			instence = new MainUIManager();
		}

		return instence;
	}
	
	/// <summary>
	/// Returns null when the anchor object cannot be found or the same path is already on top. The
	/// previous top menu is only hidden, not destroyed.
	/// </summary>
	public NUIManager pushWindows(string uiname, object arg = null){
		if(parent == null){
			parent = GameObject.Find(ANCHOR);
		}
		if(parent == null){
			return null;
		}
		if(checkAlreadyTop(uiname)){
			return null;
		}

		if(menuList.Count > 0){
			var menuInfo = menuList.Peek();
			menuInfo.mgr.hide(null);
		}

		// The prefab must carry an NUIManager. anchor and uiname are set before open so that open
		// can use them.
		GameObject prefab = Object.Instantiate(Resources.Load(uiname)) as GameObject;
		NUIManager mgr = prefab.GetComponent<NUIManager>();
		mgr.anchor = parent.transform;
		mgr.uiname = uiname;
		mgr.open(arg);
		MenuInfo mInfo = new MenuInfo(uiname, mgr);
		menuList.Push(mInfo);
		return mgr;
	}

	/// <summary>
	/// Packs the arguments into the object[] that the pushed menu's open reads:
	/// { onResult, arg, option, type, onBack }.
	/// </summary>
	public NUIManager pushWindows(string uiname, OnEvent onResult, object arg, bool option, int type, OnEvent onBack){
		return pushWindows(uiname, new object[] { onResult, arg, option, type, onBack });
	}

	/// <summary>
	/// Uses exact, case-sensitive string equality on the path.
	/// </summary>
	public bool checkAlreadyTop(string uiname){
		if(menuList.Count > 0){
			if(menuList.Peek().uiname.Equals(uiname)){
				return true;
			}
		}

		return false;
	}

	public void switchWindows(string openname, object arg){

	}

	/// <summary>
	/// Destroys the top menu and reopens the new top with the same arg. With isReopen false, both
	/// the reopen and the idle check are skipped.
	/// </summary>
	public void popWindowsAny(object arg, bool isReopen = true){
		if(menuList.Count > 0){
			var menuInfo = menuList.Pop();
			menuInfo.mgr.destory(arg);
		}
		
		if(isReopen){
			if(menuList.Count > 0){
				var menuInfo = menuList.Peek();
				menuInfo.mgr.reopen(arg);
			}
		}
		//有strongHold的引导新增，每次关闭界面都需要检查下是否可以引导。
		if(popList.Count <= 0 && menuList.Count <= 0 && isReopen){
			if(Application.loadedLevel == (int)Scene.MainScene){
                CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkAndOpenBroadCast();
                if(isNothingOpened()){
                    GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.MAIN_SCENE);
                }
			}
		}
	}

	/// <summary>
	/// Pops down to and including the named menu. For example, with the stack A, B, C (C on top),
	/// popWindows("B") destroys C and then B and reopens A. If the name is not on the stack, every
	/// menu is destroyed.
	/// </summary>
	public void popWindows(string uiname, object arg, bool isReopen = true){
		while(menuList.Count > 0){
			var menuInfo = menuList.Pop();
			if(menuInfo.uiname.Equals(uiname)){
				menuInfo.mgr.destory(arg);
				break;
			}else{
				menuInfo.mgr.destory(arg);
			}
		}
		
		if(isReopen){
			if(menuList.Count > 0){
				var menuInfo = menuList.Peek();
				menuInfo.mgr.reopen(arg);
			}
		}
		//有strongHold的引导新增，每次关闭界面都需要检查下是否可以引导。
		if(popList.Count <= 0 && menuList.Count <= 0 && isReopen){
			if(Application.loadedLevel == (int)Scene.MainScene){
                CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkAndOpenBroadCast();
                if(isNothingOpened()){
                    GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.MAIN_SCENE);
                }
			}
		}
	}

	/// <summary>
	/// With isInQueue set and the queue already holding a request, the request is only appended and
	/// null is returned; closePopWindows shows it later. With an empty queue, the request becomes
	/// the head and is shown now.
	/// </summary>
	public PopManager createPopWindows(string uiname, object arg = null, bool isInQueue = false, bool ignoreSame = false){
		if(parent == null){
			parent = GameObject.Find(ANCHOR);
		}
		if(parent == null){
			return null;
		}

		if(isInQueue){
			MenuPopProp mMenuPopProp = new MenuPopProp(uiname, arg);
			if(popMenuCache.Count > 0){
				popMenuCache.Enqueue(mMenuPopProp);
				return null;
			}

			popMenuCache.Enqueue(mMenuPopProp);
		}

		// Unless ignoreSame is set, an open pop-up with this path is returned if it is the last
		// one added; an older copy is destroyed and a new one is created.
		if(!ignoreSame){
			var tempPop = checkAlreadyPopOpen(uiname);
			if(tempPop != null){
				return tempPop;
			}
		}

		// Input to the global listener stays off while any pop-up is open. closePopWindows turns
		// it back on when the list empties.
		if(GameManager.getInstance().globalListener != null){
			GameManager.getInstance().globalListener.setEnable(false);
		}

		PopManager mgr = null;
		GameObject prefab = Object.Instantiate(Resources.Load(uiname)) as GameObject;
		mgr = prefab.GetComponent<PopManager>();
		mgr.anchor = parent.transform;
		mgr.uiname = uiname;
		mgr.open(arg);
		popList.Add(mgr);
		return mgr;
	}

	/// <summary>
	/// The loop breaks right after Remove, so the list is never enumerated again after it changes.
	/// </summary>
	private PopManager checkAlreadyPopOpen(string name){
		int i = 0;
		foreach(var temp in popList){
			if(temp.uiname.Equals(name)){
				if(i == popList.Count - 1){
					return temp;
				}

				popList.Remove(temp);
				temp.destory(null);
				break;
			}

			++i;
		}

		return null;
	}

	public void closePopWindows(PopManager mgr, object arg, string uiname){
		foreach(var temp in popList){
			if(temp == mgr){
				popList.Remove(temp);
				temp.destory(arg);
				break;
			}
		}

		// The queue advances only when the closing pop-up's path matches the head. For example,
		// with [R1, R2], closing R1 dequeues it and shows R2. R2 is created unqueued, so it stays
		// the head until it closes.
		if(popMenuCache.Count > 0){
			var popCache = popMenuCache.Peek();
			if(popCache.uiname.Equals(uiname)){
				popMenuCache.Dequeue();
				if(popMenuCache.Count > 0){
					popCache = popMenuCache.Peek();
					createPopWindows(popCache.uiname, popCache.arg);
				}
			}
		}

		if(popList.Count <= 0 && GameManager.getInstance().globalListener != null){
			GameManager.getInstance().globalListener.setEnable(true);
		}
		//有strongHold的引导新增，每次关闭界面都需要检查下是否可以引导。
		if(popList.Count <= 0 && menuList.Count <= 0){
			if(Application.loadedLevel == (int)Scene.MainScene){
                CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkAndOpenBroadCast();
                if(isNothingOpened()){
                    GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.MAIN_SCENE);
                }
			}
		}
	}

    public bool isNothingOpened()
    {
        if (popList.Count <= 0 && menuList.Count <= 0)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Destroys every pop-up and menu without reopening or idle checks, and drops any queued
	/// pop-ups.
	/// </summary>
	public void clear(){
		foreach(var temp in popList.ToArray()){
			temp.destory(null);
		}

		while(menuList.Count > 0){
			var temp = menuList.Pop();
			temp.mgr.destory(null);
		}

		popMenuCache.Clear();
		menuList.Clear();
		popList.Clear();
	}
}
