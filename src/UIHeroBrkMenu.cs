/*
 * Arranges material icon objects into fixed slots on a hero breakdown screen, using the inherited
 * matPositions slots alongside its own bg slots. initBG clears every bg slot and puts list entry i
 * into bg slot i, turning on the matching matPositions sprite. updateGroup places entries into
 * matPositions instead, and updateSingle works on one slot. All of them clear a slot by destroying
 * and then detaching its children, and place objects at the slot origin with unit scale.
 */
using System.Collections.Generic;
using UnityEngine;
public class UIHeroBrkMenu : UIHeroMergeMenu
{
    public GameObject[] bg;
    public UILabel title;
    public Transform matRoot;
    /// <summary>
    /// Hides the first five slot sprites, so matPositions must hold at least five entries.
    /// </summary>
    public void resetBG()
    {
        for (int i = 0; i < 5; ++i)
        {
            matPositions[i].GetComponent<UISprite>().enabled = false;
        }
    }
    /// <summary>
    /// Indexes matPositions by the bg index and bg by the list index. So matList.Count must not
    /// exceed bg.Length, and matPositions must be at least as long as bg. Entry 0 goes to bg[0],
    /// entry 1 to bg[1], and so on.
    /// </summary>
    public void initBG(List<GameObject> matList)
    {
        for (int i = 0; i < bg.Length; i++)
        {
            matPositions[i].GetComponent<UISprite>().enabled = false;
            int childcount = bg[i].transform.childCount;
            if (childcount > 0)
            {
                for (int j = 0; j < childcount; j++)
                {
                    Transform child = bg[i].transform.GetChild(j);
                    // Unity's Destroy only takes effect at the end of the frame, so the children
                    // would still be counted and attached. DetachChildren below removes them at
                    // once, so the new material becomes the slot's only child.
                    Destroy(child.gameObject);
                }
                bg[i].transform.DetachChildren();
            }
        }
        for (int i = 0; i < matList.Count; i++)
        {
            matPositions[i].GetComponent<UISprite>().enabled = true;
            GameObject mat = matList[i];
            // Setting the parent keeps the world position and scale, so the local position and
            // scale are reset afterwards to centre the icon in its slot at unit size.
            mat.transform.parent = bg[i].transform.transform;
            mat.transform.localPosition = Vector3.zero;
            mat.transform.localScale = new Vector3(1f, 1f, 1f);

        }
    }

    /// <summary>
    /// Clears every matPositions slot, then fills slot i with list entry i. The list must not be
    /// longer than matPositions.
    /// </summary>
    public override void updateGroup(List<GameObject> matList)
    {
        for (int i = 0; i < matPositions.Length; i++)
        {
            int childcount = matPositions[i].transform.childCount;
            if (childcount > 0)
            {
                for (int j = 0; j < childcount; j++)
                {
                    Transform child = matPositions[i].transform.GetChild(j);
                    Destroy(child.gameObject);
                }
                matPositions[i].transform.DetachChildren();
            }
        }
        for (int i = 0; i < matList.Count; i++)
        {
            GameObject mat = matList[i];
            mat.transform.parent = matPositions[i].transform.transform;
            mat.transform.localPosition = Vector3.zero;
            mat.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// index must fall inside matPositions. The slot's old children are destroyed and detached in
    /// the same way as in updateGroup.
    /// </summary>
    public void updateSingle(GameObject matObj, int index)
    {
        int childcount = matPositions[index].transform.childCount;
        if (childcount > 0)
        {
            for (int i = 0; i < childcount; i++)
            {
                Transform child = matPositions[index].transform.GetChild(i);
                Destroy(child.gameObject);
            }
            matPositions[index].transform.DetachChildren();
        }
        matObj.transform.parent = matPositions[index].transform.transform;
        matObj.transform.localPosition = Vector3.zero;
        matObj.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
