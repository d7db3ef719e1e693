/*
 * Shows a loading overlay that survives scene loads and reports progress from registered scene
 * loaders. Awake instantiates the loading prefab, and addProgress starts each loader and queues
 * it. Update ticks every loader each frame. Once half a second has passed since the overlay
 * opened, it also merges queued changes, updates the bar and checks for completion. When every
 * loader is done and none are pending, the completion callbacks run and the switcher closes the
 * menu and destroys itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CYMEZO;
using utils;

namespace CYMEZO
{
	public class UISceneSwitcher : MonoBehaviour {

		protected const string UI_PREFAB = "prefabs/menuRes/loadingPrefab";
		protected UIUpdating menu;
		protected GameObject window;
		protected float lastTime;
		/// <summary>
		/// New and finished loaders wait in toAdd and toRemove, and are merged into progressList in
		/// Update outside the loops that iterate it.
		/// </summary>
		protected List<Scene.ISceneLoader> progressList = new List<Scene.ISceneLoader>();
		protected List<Scene.ISceneLoader> toAdd = new List<Scene.ISceneLoader>();
		protected List<Scene.ISceneLoader> toRemove = new List<Scene.ISceneLoader>();

		private GameObject cam;
		private GameObject root;
		
		protected Action onSwitchComplete;

		private void onOpenCompleted() {
		}

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
			open(null);
			WaitingManager.getInstance().StopUIWaiting();
		}

		void Start () {
		}

		/// <summary>
		/// Callbacks accumulate, and all run once when loading completes.
		/// </summary>
		public void AddSwitchComplete(Action onSwitchComplete) {
			this.onSwitchComplete += onSwitchComplete;
		}
		
		// Update is called once per frame
		void Update () {
			foreach (Scene.ISceneLoader loader in progressList) {
				loader.Update();
			}
			if ((Time.time - lastTime > 0.5f) && menu!=null) {
				int totalTask = 0;
				int doneTask = 0;
				bool done = true;
				foreach (Scene.ISceneLoader p in toRemove) {
					progressList.Remove(p);
				}
				toRemove.Clear();
				foreach (Scene.ISceneLoader p in toAdd) {
					progressList.Add(p);
				}
				toAdd.Clear();
				
				// Progress comes from the first started loader only; for example, 3 of 10 steps
				// gives 0.3. With no started loader, the total is clamped to 1, so the bar shows 0
				// instead of dividing by zero.
				foreach (Scene.ISceneLoader progress in progressList) {
					if (progress.isStart()) {
						doneTask += progress.currentProgress();
						totalTask += progress.totalProgress();
						break;
					}
				}
				totalTask = Mathf.Max(1,totalTask);
				float progressNumber =(float)doneTask/(float)totalTask;
				menu.updateProgress(progressNumber);
				
				// Finished loaders are queued for removal up to the first unfinished one, which
				// stops the scan and holds back completion.
				foreach (Scene.ISceneLoader progress in progressList) {
					if (progress.isDone()) {
						toRemove.Add(progress);
					}else{
						done = false;
						break;
					}
				}
				if (done && toAdd.Count==0) {
					if (onSwitchComplete!=null) onSwitchComplete();
					destory(null);
				}
			}
			reposition ();
		}

		public void addProgress(Scene.ISceneLoader progress) {
			if (!toAdd.Contains(progress)) {
				progress.Start();
				toAdd.Add(progress);
			}
		}

		private void onInstantiated(GameObject window)
		{
			this.window = window;
			
			if(this.window != null)
			{
				menu = this.window.GetComponent<UIUpdating>();
				menu.updateProgress(0);
				initData();
				reposition();
			}
		}
		
		
		public void open(object arg)
		{
			GameObject loadWindow = GameObject.Instantiate(Resources.Load(UI_PREFAB)) as GameObject;
			DontDestroyOnLoad(loadWindow);
			onInstantiated(loadWindow);
		}

		/// <summary>
		/// Looks up UICamera and UIRoot only once. It then scales the window by the inverse of the
		/// camera scale, so a camera at 0.5 gives a window scale of 2, and places it at the root's
		/// position.
		/// </summary>
		public void reposition() {
			if (window == null) {
				return;
			}
			bool needReposition = false;

			if (cam == null) {
				cam = GameObject.Find("UICamera");
				needReposition = true;
			}
			if (root == null) {
				root = GameObject.Find("UIRoot");
				needReposition = true;
			}
			if (needReposition && cam != null && root != null) {
				Vector3 camSize = cam.transform.localScale;

				window.transform.localScale = new Vector3(1/camSize.x, 1/camSize.y, 1/camSize.z);
				window.transform.localPosition = root.transform.localPosition;
			}
		}

		public void destory(object arg)
		{
			if(menu != null)
			{
				menu.close();
			}
			GameObject.Destroy(gameObject);
		}
		
		protected void initData()
		{
			if (menu != null) {
				this.lastTime = Time.time;
			}
		}
	}
}
