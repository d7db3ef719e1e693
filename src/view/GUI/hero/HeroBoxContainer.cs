/*
 * Plain class with an empty constructor and an empty private init.
 */
using System.Xml.Serialization;
using CYMEZO.Game;
using UnityEngine;

namespace view.GUI.hero
{
	public class HeroBoxContainer
	{
		public HeroBoxContainer ()
		{
		}
		
		private void init()
		{

		}
	}
}
