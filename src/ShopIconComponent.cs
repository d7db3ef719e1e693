/*
 * Shows a shop sale's sprite, keeps the last sale given, and can grey the sprite out.
 */
using UnityEngine;
using CYMEZO.Game;
using utils;

public class ShopIconComponent : UIComponent
{
	private ShopSale shopIcon;
	public Transform icon;
	
	private bool isInited = false;
	
	public UIAtlas[] atlasPrefabs;
	
	/// <summary>
	/// A null sale changes nothing; a sale with Index 4 shows sprite "s4" on the current atlas. The
	/// depth offset is added only once.
	/// </summary>
	public void setShopIcon(ShopSale shopIcon,int depth = 0){
		if(shopIcon!=null){
			if(!isInited){
				icon.GetComponent<UISprite>().depth += depth;
				isInited = true;
			}
			icon.GetComponent<UISprite>().spriteName = "s"+(shopIcon.Index);
			this.shopIcon = shopIcon;
		}
	}
	
	public ShopSale getShopIcon(){
		return shopIcon;
	}
	
	public void setGrey(bool grey){
		if(grey){
			NGUItools.SpriteChangeToGrey(icon.gameObject,true);
		}else{
			NGUItools.SpriteChangeToColor(icon.gameObject,Color.white,true);
		}
	}
}
