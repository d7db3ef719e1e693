/*
 * Item fusion screen. A controller registers callbacks, the private handlers forward button
 * presses to them, and setCosts shows the cost text in a given colour.
 */
using UnityEngine;
public class UIItemFusionMenu : UIComponent 
{	
	protected OnEvent buttonItemClick;
	protected OnEvent buttonFusionClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonListClick;
	
	public UILabel 	  labelCosts;					//消耗显示
	public UISprite ImgCosts;						//消耗图片
	public GameObject[] 	   Items;				//道具数量
	public GameObject   ItemFusionIcon;				//道具合成是否成功标志( 人物合成启用)
	public GameObject   FusionItem;					//合成道具
	public GameObject   buttonFusionGO;				//合成按钮
	public TweenScale FusionEfx;					//合成特效
    public TweenAlpha[] FusionFadeEfx;    			//合成后淡入淡出特效
	
	protected UIButton uiButtonFusion = null;
	public UIItemFusionMenu()
	{
		
	}
	public void registFusionClick(OnEvent buttonFusionClick)
	{
		this.buttonFusionClick = buttonFusionClick;
	}
	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	public void registItemClick(OnEvent buttonItemClick)
	{
		this.buttonItemClick = buttonItemClick;
	}
	public void registListClick(OnEvent buttonListClick)
	{
		this.buttonListClick = buttonListClick;
	}
	public void setCosts(string costs,Color color)
	{
		labelCosts.text = costs;
		labelCosts.color = color; 
		// Invalidate(false) marks only this label, not its children, as changed after the text and
		// colour update.
		labelCosts.Invalidate(false);
	}
	private void onBackClick()
	{
        // Back uses the plain click feedback here rather than the cancel variant.
        UIButtonTools.onButtonClick();

		if(buttonBackClick != null)
			buttonBackClick(null);
		Debug.Log("onBackClick");
	}
	private void onFusionClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonFusionClick != null)
			buttonFusionClick(null);
		Debug.Log("onFusionClick");
	}
	private void onListClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonListClick != null)
			buttonListClick(null);
		Debug.Log("onListClick");
	}
	private void onItemClick(object arg)
	{
        // Only the item handler forwards its argument; the others pass null.
        UIButtonTools.onButtonClick();

		if(buttonItemClick != null)
			buttonItemClick(arg);
		Debug.Log("onItemClick");
	}
}
