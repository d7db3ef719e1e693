/*
 * Battle unit states, numbered 0 to 14 in declared order.
 */
using UnityEngine;

namespace model{
	public enum BattleUnitState{

		WALK,
		ATTACK,
		IDLE,
		SKILL,
		PREPARESKILL,
		DIE,
		SHOW,
		BEATTACK,
		READY,
		CHEER,
		ATTACK_IDEL,

		RELEASE_AURA,

		PREPARESKILL_WITHOUTEFX,

		SKILL_SHOW,
		RUNAWAY

	}
}
