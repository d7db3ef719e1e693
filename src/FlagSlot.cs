/*
 * Shows a win or lose flag. SetStatus only turns a flag on, so call HideFlag first to clear an
 * earlier result.
 */
using UnityEngine;

public class FlagSlot : MonoBehaviour
{
	public GameObject winFlag;
	public GameObject loseFlag;

	public void SetStatus (bool win) 
	{
		if(win)
		{
			winFlag.SetActive(true);
		}
		else
		{
			loseFlag.SetActive(true);
		}
	}

	public void HideFlag()
	{
		winFlag.SetActive (false);
		loseFlag.SetActive (false);
	}
}
