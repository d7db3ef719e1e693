/*
 * Holds one fusion material slot: a hero container, an item and an AlreadyHave flag.
 */
using System;

using model.hero;
using UnityEngine;
using ui;

using Object = UnityEngine.Object;
using CYMEZO.Game;

namespace view.ui
{
	public class ItemFusionData
	{
		public HeroContainer container;
		public Item item;
		public bool AlreadyHave = false;
	}
}
