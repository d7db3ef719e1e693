/*
 * Picks one of the configured sprite names at random when the object starts.
 */
using UnityEngine;
using CYMEZO.UIData;

public class AutoChangeSprite : MonoBehaviour
{

	public string[] spriteNames;
	public UISprite image;
	// Use this for initialization
	void Start ()
	{
		int rd = UIDataManager.getInstance ().getRandom().Next() % spriteNames.Length;
		image.spriteName = spriteNames[rd];
	}
	
}
