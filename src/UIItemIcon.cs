/*
 * Holds one sprite reference assigned in the editor and has no behaviour.
 */
using UnityEngine;

public class UIItemIcon : MonoBehaviour {
    public UISprite redBar;
}
