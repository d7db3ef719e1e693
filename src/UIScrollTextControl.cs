/*
 * Toggles a sliding text panel with two tweens, using the sprite name as the open or closed state.
 * A click plays the pull tween when the sprite shows SpritePull and the push tween otherwise, and
 * clicks are ignored while either tween runs. PullDone and PushDone swap the sprite, so the next
 * click plays the other tween.
 */
using UnityEngine;
using System;

public class UIScrollTextControl : MonoBehaviour {


	public string SpritePull;
	public string SpritePush;
	
	public TweenPosition TweenPull;
	public TweenPosition TweenPush;
	
	private bool isMoving;
    /**
	 * @brief Called when pull push button pressed.
     */
	public void onPullPushClick()
	{
		if (TweenPull.enabled || TweenPush.enabled)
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
	/**
	 * @brief Control finished pulling marquee text.
     */
	public void PullDone()
	{
		GetComponent<UISprite>().spriteName = SpritePush;
		isMoving = false;
	}
	/**
	 * @brief Control finished pushing marquee text.
     */
	public void PushDone()
	{
		GetComponent<UISprite>().spriteName = SpritePull;
		isMoving = false;
	}
}
