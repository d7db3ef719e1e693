/*
 * Adds nothing to UIComponent; all its behaviour comes from the base class.
 */
using UnityEngine;

public class UIHeroList : UIComponent {
}
