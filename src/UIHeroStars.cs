/*
 * Animates a row of star sprites. SetStarNum must come first: it activates the first num stars and
 * remembers them. Show then shrinks those stars to nothing and pops them in one by one through
 * timed Invoke calls to Next, sharing the star list and play index with it. FadeAndShow blinks or
 * steadies a single star.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroStars : MonoBehaviour
{
    public GameObject[] starObjs;
    public GameObject[] starEmptyObjs;
    List<GameObject> showObjs;
    System.Action showOverCallBack;
    /// <summary>
    /// This value is negative, so each star's 0.2 s scale tween starts 0.02 s before the previous
    /// one ends, giving one step every 0.18 s.
    /// </summary>
    private static readonly float IN_DURATION = -0.02f;
    private static readonly float OUT_DURATION = 0.2f;
    private static readonly float FADE_DURATION = 0.5f;
    bool waitShow;
    int windex;
    bool isPlaying;
    // Use this for initialization
	void Start () {
	
	}
	
	public void SetStarNum(int num){
        showObjs = new List<GameObject>();
        for (int i = 0; i < starObjs.Length; i++)
        {
            if (i < num)
            {
                starObjs[i].SetActive(true);
                showObjs.Add(starObjs[i]);
            }
            else
            {
                starObjs[i].SetActive(false);
            }
        }
	}

    /// <summary>
    /// When visible, adds or reuses a TweenAlpha that ping-pongs alpha from 1 to 0 over 0.5 s until
    /// removed. When not visible, removes the tween and resets the UISprite colour to white, so the
    /// star needs a UISprite.
    /// </summary>
    public void FadeAndShow(int index, bool visible = true)
    {
        if (visible)
        {
            starObjs[index].SetActive(true);
            TweenAlpha ta = starObjs[index].GetComponent<TweenAlpha>();
            if (ta == null)
            {
                ta = starObjs[index].AddComponent<TweenAlpha>();
            }
            ta.from = 1.0f;
            ta.to = 0;
            ta.duration = FADE_DURATION;
            ta.method = UITweener.Method.EaseIn;
            ta.style = UITweener.Style.PingPong;
            ta.ResetToBeginning();
            ta.Play();
        }
        else
        {
            TweenAlpha ta = starObjs[index].GetComponent<TweenAlpha>();
            if (ta != null)
            {
                Destroy(ta);
            }
            UISprite uis = starObjs[index].GetComponent<UISprite>();
            uis.color = Color.white;
        }
    }

    public void Show(System.Action callBack = null)
    {
        // If SetStarNum has not run, showObjs is null, nothing animates and the callback is never
        // called.
        if (showObjs != null)
        {
            foreach (GameObject obj in showObjs)
            {
                obj.transform.localScale = Vector3.zero;
            }
            showOverCallBack = callBack;
            CancelInvoke("Next");
            windex = 0;
            isPlaying = true;
            // Invoke looks the method up by its name, so renaming Next breaks the sequence.
            Invoke("Next", 0.1f);
        }
    }

    void Next(){
        // Each call pops star windex from scale 5.5 down to 1 and schedules itself again. Once
        // windex passes the last star, the callback runs instead.
        if (showObjs != null && showObjs.Count > windex)
        {
            GameObject obj = showObjs[windex];
            TweenScale tscale = obj.AddComponent<TweenScale>();
            tscale.from = Vector3.one * 5.5f;
            tscale.to = Vector3.one;
            tscale.duration = OUT_DURATION;
            tscale.method = UITweener.Method.EaseIn;
            tscale.ResetToBeginning();
            tscale.Play();
            windex++;
            Invoke("Next", OUT_DURATION + IN_DURATION);
        }
        else
        {
            isPlaying = false;
            if (showOverCallBack != null)
            {
                showOverCallBack();
            }
        }
 

    }
	// Update is called once per frame
	void Update () {
	
	}
}
