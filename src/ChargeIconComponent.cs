/*
 * Shows a top-up icon by choosing an atlas and a sprite name from a one-based index, and can
 * switch the sprite to grey or back to white.
 */
using UnityEngine;
using CYMEZO.Game;
using utils;

public class ChargeIconComponent : UIComponent
{
	private int chargeIconIndex;
	public Transform icon;
	
	private bool isInited = false;
	
	public UIAtlas[] atlasPrefabs;
	
	/// <summary>
	/// An index of 0 or below changes nothing; index 3 uses atlasPrefabs[2] and sprite "h3". The
	/// depth offset is added only on the first valid call, so repeats do not stack it.
	/// </summary>
	public void setIcon(int chargeIconIndex,int depth = 0){
		if(chargeIconIndex>0){
			if(!isInited){
				icon.GetComponent<UISprite>().depth += depth;
				isInited = true;
			}
			icon.GetComponent<UISprite>().atlas = atlasPrefabs[chargeIconIndex-1];
			icon.GetComponent<UISprite>().spriteName = "h"+(chargeIconIndex);
			this.chargeIconIndex = chargeIconIndex;
		}
	}
	
	public int getChargeIconIndex(){
		return chargeIconIndex;
	}

    public void setGrey(bool grey) {
        if (grey) {
            NGUItools.SpriteChangeToGrey(icon.gameObject, true);
        } else {
            NGUItools.SpriteChangeToColor(icon.gameObject, Color.white, true);
        }
    }
}
