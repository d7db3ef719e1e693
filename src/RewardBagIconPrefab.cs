/*
 * A UIComponent exposing only an inspector-set array of NGUI atlases.
 */
using UnityEngine;
using ui;

public class RewardBagIconPrefab : UIComponent
{
    public UIAtlas[] atlasPrefab;
}
