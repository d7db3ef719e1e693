/*
 * A UIComponent exposing only an inspector-set array of atlas GameObjects.
 */
using UnityEngine;
using CYMEZO.Game;
using ui;

public class ShopIconPrefab : UIComponent
{
    public GameObject[] atlasPrefab;
}
