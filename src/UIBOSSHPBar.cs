/*
 * Draws a large HP pool as stacked bar segments, with a trailing bar that shrinks after each hit.
 * setTotalHP splits the pool into segment fractions, setBarSize finds the segment the current
 * fraction falls in and sizes it, and showBar layers that segment over a full-width copy of the
 * one below. Update slides the trailing bar down to the current segment's fill.
 */
using UnityEngine;

public class UIBOSSHPBar : MonoBehaviour {

    public UISprite[] bossBars;
    public UISprite brownBar;
    public UISprite backBar;
    float[] hps;
    int currentIndex = -1;
    float currentSize = 1;
    readonly int ORIGIN_LEN = 150;
    public int HP_EVERY_BAR = 10000;
    public int MAX_BAR_NUM = 6;
    readonly int BACK_BAR_DEPTH = 90;

    float brownSize = 1;
    const float ConstBarSpeed = 0.01f;
    const float factor = 0.15f;
    float BrownBarSpeed = ConstBarSpeed;

    bool visible;

	void Start () {
        
        if (bossBars.Length < MAX_BAR_NUM) {
            Debug.LogError("bars not enough");
        }
        backBar.depth = BACK_BAR_DEPTH;
        brownBar.depth = BACK_BAR_DEPTH + 2;
	}

    /// <summary>
    /// With 10000 HP per bar, 25000 gives count 2 and rest 5000, so hps is 0.2, 0.4, 0.4 with the
    /// partial segment at index 0; 20000 gives 0.5, 0.5; anything above 60000 gives six equal
    /// segments.
    /// </summary>
    public void setTotalHP(int totalHP)
    {
        if (totalHP > HP_EVERY_BAR * MAX_BAR_NUM) {
            hps = new float[MAX_BAR_NUM];
            for (int i = 0; i < MAX_BAR_NUM; i++) {
                hps[i] = 1.0f / MAX_BAR_NUM;
            }
        } else {
            int count = (int)(totalHP / HP_EVERY_BAR);
            int rest = totalHP % HP_EVERY_BAR;
            if (rest == 0) {
                hps = new float[count];
                for (int i = 0; i < count; ++i) {
                    hps[i] = 1.0f / count;
                }
            } else {
                hps = new float[count + 1];
                for (int i = 1; i < count + 1; ++i) {
                    hps[i] = ((float)HP_EVERY_BAR / totalHP);
                }
                hps[0] = ((float)rest / totalHP);
            }
        }
    }

    public void setBarSize( float size)
    {
        float hpSize = 0;
        
        // Segments are scanned from index 0, so index 0 empties last; with hps 0.2, 0.4, 0.4 and
        // size 0.5, index is 1 and currentSize is (0.5 - 0.2) / 0.4 = 0.75, a width of 112.
        int index = 0;
        for (int i = 0; i < hps.Length; i++) {
            if (hpSize + hps[i] < size) {
                hpSize += hps[i];
            } else {
                index = i;
                break;
            }
        }
        if (index != currentIndex) {
            currentIndex = index;
            showBar(index, visible);
            // A newly reached segment restarts the trail at full width; within the same segment it
            // starts from the previous fill.
            brownSize = 1;
        } else {
            brownSize = currentSize;
        }
        currentSize = (size - hpSize) / hps[currentIndex];

        // Each frame removes one fifteenth of the gap, so the trail reaches the fill in about 15
        // frames whatever the gap.
        BrownBarSpeed = ConstBarSpeed * (brownSize - currentSize) / factor;

        brownBar.width = (int)(brownSize * ORIGIN_LEN);
        bossBars[currentIndex].width = (int)(currentSize * ORIGIN_LEN);   

    }

    public void SetBarVisibel( bool visible)
    {
        this.visible = visible;
        brownBar.gameObject.SetActive(visible);
        backBar.gameObject.SetActive(visible);
        showBar(currentIndex, visible);
    }

    /// <summary>
    /// Depths stack back bar 90, lower segment 91, trail 92 and current segment 93, so the trail
    /// shows between the current segment and the full one below.
    /// </summary>
    void showBar(int index, bool visible)
    {
        foreach (UISprite sprite in bossBars) {
            sprite.gameObject.SetActive(false);
        }
        if (index >= 0) {
            bossBars[index].gameObject.SetActive(visible);
            bossBars[index].depth = BACK_BAR_DEPTH + 3;
            if (index > 0) {
                bossBars[index - 1].gameObject.SetActive(visible);
                bossBars[index - 1].depth = BACK_BAR_DEPTH + 1;
                bossBars[index - 1].width = ORIGIN_LEN;
            }
            
        }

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
        }
	}
}
