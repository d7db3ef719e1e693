/*
 * Loads a background atlas prefab from Resources at atlasPath, instantiates it, and points the
 * attached UISprite at that atlas using the sprite named by index. OnEnable loads again only when
 * the sprite has no atlas. onBgLoaded fires once, in LateUpdate on a frame after the load.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class BackgroudMapping : MonoBehaviour
{
    public int index = 0;
    public string atlasPath;

    public Action onBgLoaded;
    /// <summary>
    /// -1 means no notification is pending; any other value is the frame in which the atlas was
    /// loaded.
    /// </summary>
    int frameID = -1;

	// Use this for initialization
	void Start ()
    {
        UISprite sp = this.GetComponent<UISprite>();
        if (sp != null && sp.atlas == null)
        {
            InitAtlas();
        }
	}

    void OnEnable()
    {
        UISprite sp = this.GetComponent<UISprite>();
        if (sp != null && sp.atlas == null)
        {
            InitAtlas();
        }
    }

    public void Hide()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }
	
    private void InitAtlas() 
    {
        // Each call instantiates a new copy of the prefab.
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(atlasPath)) as GameObject;
        if (go != null)
        {
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            UISprite sprite = this.GetComponent<UISprite>();
            sprite.atlas = atlas;
            sprite.spriteName = index.ToString();
        }

        // Recorded even when the load fails, so onBgLoaded still fires.
        frameID = Time.frameCount;
    }

    public void LateUpdate()
    {
        // An atlas loaded in frame 100 triggers the callback in LateUpdate of frame 101 or later,
        // never in the same frame.
        if (Time.frameCount > frameID && frameID != -1)
        {
            if (onBgLoaded != null)
            {
                onBgLoaded();
            }

            frameID = -1;
        }
    }
    
	// Update is called once per frame
	void Update ()
    {
    }

    
}
