/*
 * Anything that can be attacked. It exposes size, current and total HP, damage taken from an
 * attacker, its root transform, separate logical and render positions, its game side and an active
 * flag.
 */
using UnityEngine;
using OBRONEX.BattleModel;

namespace model{
	public interface IAttackable{
		float getSize();
		int getHP();
		void setHP(int v);
		int getTotalHP();
		void setTotalHP(int totalHP);

		void onDamage(Damage damage, IAttackable attacker);
		Transform getRoot();
		Vector3 getPosition();
		Vector3 getRenderPosition();
		void setGameSide(GameSide side);
		GameSide getGameSide();
		bool isActive();
	}
}
