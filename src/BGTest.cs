/*
 * An empty UIComponent subclass with no members of its own.
 */
using UnityEngine;
using ui;

public class BGTest : UIComponent
{
}
