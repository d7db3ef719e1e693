/*
 * A component that adds nothing to its UIComponent base.
 */
using UnityEngine;

public class HeroList : UIComponent {
}
