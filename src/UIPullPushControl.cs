/*
 * Slides a side panel in and out. The button's sprite name holds the state: a click plays the pull
 * or push tween, PullDone and PushDone swap the sprite, and isOpened reads it.
 */
using UnityEngine;

/// <summary>
/// UIPullPush.cs
/// 加入侧边栏的推拉控制脚本
/// </summary>
public class UIPullPushControl : MonoBehaviour
{
	public string			SpritePull;
	public string			SpritePush;
	public TweenPosition	TweenPull;
	public TweenPosition	TweenPush;

	private bool isMoving = false;

	/// <summary>
	/// Clicks are ignored while either tween is still enabled, so a move cannot start in the middle
	/// of another.
	/// </summary>
	public void onPullPushClick()
	{
		if (TweenPull.enabled == true || TweenPush.enabled == true)
		{
			return;
		}
		
		string spriteName = GetComponent<UISprite>().spriteName;
		if (spriteName.Equals(SpritePull))
		{
			TweenPull.ResetToBeginning();
			TweenPull.Play();
		}
		else
		{
			TweenPush.ResetToBeginning();
			TweenPush.Play();
		}

		isMoving = true;
	}

	public bool isOpened()
	{
		string spriteName = GetComponent<UISprite>().spriteName;
		if (spriteName.Equals(SpritePull))
		{
			return false;
		}

		return true;
	}
	
	public void PullDone()
	{
		GetComponent<UISprite>().spriteName = SpritePush;
		isMoving = false;
	}
	
	public void PushDone()
	{
		GetComponent<UISprite>().spriteName = SpritePull;
		isMoving = false;
	}
}
