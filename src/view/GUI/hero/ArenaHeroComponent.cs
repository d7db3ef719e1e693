/*
 * Clickable hero slot that stores a callback and an enable flag. OnClick passes the component
 * itself to the callback, and the flag is only stored and read back, never checked on click.
 */
using UnityEngine;
namespace view.GUI.hero
{
	public class ArenaHeroComponent : UIComponent
	{
		private OnEvent onClick;
		private bool enable = false;

		
		public UIAtlas[] atlasPrefabs;
		public int headSize;

		public GameObject headImg;
		public void setOnClick(OnEvent onClick)
		{
			this.onClick = onClick;
		}
		
		public void setActive(bool active)
		{
			transform.gameObject.SetActive(active);
		}

		public void setEnable(bool enable) {
			this.enable = enable;
		}
		public void OnClick()
		{
			if (onClick != null)
			{
				onClick(this);
			}
		}

		public bool isEnable() {
			return this.enable;
		}
	}
}
