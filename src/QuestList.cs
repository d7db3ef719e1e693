/*
 * Empty UIComponent subclass that QuestComponent stores as its owner.
 */
using UnityEngine;
using CYMEZO.Game;

public class QuestList : UIComponent
{	
}
