/*
 * A UIComponent exposing only an inspector-set array of atlas GameObjects.
 */
using UnityEngine;
using CYMEZO.Game;
using ui;

public class ChargeIconPrefab : UIComponent
{
    public GameObject[] atlasPrefab;
}
