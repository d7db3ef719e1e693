/*
 * Empty component type that an item slot can store as its owner.
 */
using UnityEngine;
using CYMEZO.Game;

public class EquipItemList : UIComponent
{
}
