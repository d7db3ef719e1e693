/*
 * Progress screen: callers push current and total counts as label text and a slider value, and a
 * tip is fetched once in Start.
 */
using UnityEngine;
using model;

public class UIUpdating : UIComponent
{
	public UILabel labelCurrent;
	public UILabel labelTotal;
	public UISlider slider;
	public UILabel tip;

	void Start ()
	{
		// Any exception from TipManager is swallowed, so the tip label keeps its prefab text.
		try
		{
			tip.text = TipManager.getInstance().GetTip();
		}
		catch(System.Exception)
		{
		}
	}
	
	public void setCurrentValue (int currentValue)
	{
		labelCurrent.text = "" + currentValue;
	}
	
	public void setTotalValue (int totalValue)
	{
		labelTotal.text = "" + totalValue;
	}
	
	public void updateProgress (float percent)
	{
		slider.value = percent;
	}
}
