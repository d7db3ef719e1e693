/*
 * Draws a single red or green health bar with a trailing bar that follows damage, and hides itself
 * once HP reaches zero and the trail has caught up. setBarSize sets the new fill and the trail's
 * speed, and Update shrinks the trail. CheckVisible counts calls so that a caller can hide the bar
 * after a quiet spell.
 */
using UnityEngine;

public class UIHeroBar : MonoBehaviour {
    readonly int ORIGIN_LEN = 150;


    public UISprite redBar;
    public UISprite greenBar;
    public UISprite brownBar;
    int redBarOriginLen;
    int greenBarOriginLen;
    bool isRed;
    Vector3 defaultSize;

    float brownSize = 1;
    float currentSize = 1;
    const float ConstBarSpeed = 0.01f;
    const float factor = 0.15f;
    float BrownBarSpeed = ConstBarSpeed;
    bool visible = true;

    int hpUpdateTurn;
    static readonly int hpUpdateTurnMax = 200;

    void Awake()
    {
        // Measured from the red bar's first to its fourth world corner; GetRelativeStartPosition
        // returns half of it, negated.
        defaultSize = redBar.worldCorners[3] - redBar.worldCorners[0];
        
    }
	void Start () {
	}

    public Vector3 GetRelativeStartPosition( )
    {
        return -defaultSize / 2;
    }

    public void ResetVisibleTurn()
    {
        hpUpdateTurn = 0;
    }

    public void CheckVisible()
    {
        if (IsVisible) {
            ++hpUpdateTurn;
            // Hides on the 201st call since the last ResetVisibleTurn.
            if (hpUpdateTurn > hpUpdateTurnMax) {
                SetBarVisibel(false);
            }
        }
        
    }

    public void setBarColor( bool isRed)
    {
        this.isRed = isRed;
        if (isRed) {
            redBar.gameObject.SetActive(true);
            greenBar.gameObject.SetActive(false);
        } else {
            redBar.gameObject.SetActive(false);
            greenBar.gameObject.SetActive(true);
        }
    }

    public void setBarSize( float size)
    {
        // The trail starts from the previous fill; going from 0.8 to 0.5 shrinks the trail from
        // 120 to 75 wide at 0.02 per frame, about 15 frames.
        brownSize = currentSize;
        if (brownBar != null) {
            brownBar.width = (int)(brownSize * ORIGIN_LEN);
        }        

        currentSize = (size> 0 ? size : 0);

        BrownBarSpeed = ConstBarSpeed * (brownSize - currentSize) / factor;

        int len = (int)(currentSize * ORIGIN_LEN);
        if (isRed) {
            redBar.width = len;
        } else {
            greenBar.width = len;
        }      

    }

    public void SetBarVisibel(bool visible)
    {
        this.visible = visible;
        if (gameObject != null) {
            gameObject.SetActive(visible);
            if (visible) {
                setBarColor(isRed);
                // Reapplying the size also sets the trail equal to the fill, so a bar that is
                // shown again starts without a trail.
                setBarSize(currentSize);
            }
        }
    }

    public bool IsVisible
    {
        get { return visible; }
    }

	void Update () {
        if (brownSize > currentSize) {
            brownSize -= BrownBarSpeed;
            if (brownSize < currentSize) {
                brownSize = currentSize;
            }
            if (brownBar != null) {
                brownBar.width = (int)(brownSize * ORIGIN_LEN);
            }            
        } else if(currentSize <= 0){
            SetBarVisibel(false);
		}
	}
}
