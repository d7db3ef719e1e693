/*
 * A battle-manager state whose constructor and enter, update and exit hooks all do nothing, so
 * entering it changes nothing.
 */
using model;
using COTK.GM;
using COTK.Models;
using UnityEngine;
using DrasaNia.Framework;
using CYMEZO.Game;

namespace COTK.Controllers.LineBattle
{
	public class CheckOutState : IBattleManagerState
	{
		public CheckOutState() 
		{
		}

		public void enterState( )
		{
		}

		public void Update()
		{
		}

		public void exitState()
		{
		}
	}
}
