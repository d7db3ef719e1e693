/*
 * Hero attributes held in attribute tables (AttributeValue.Type), written as their number in the '^' text form; 0 names no attribute.
 */
namespace CYMEZO.Game
{
	public enum AttributeType
	{
		HitPoint = 1,
		MaxHitPoint = 2,
		PhysicalAttack = 3,
		SpellAttack = 4,
		PhysicalDefense = 5,
		SpellDefense = 6,
		PhysicalPenetration = 7,
		SpellPenetration = 8,
		HitChance = 9,
		DodgeChance = 10,
		CriticalChance = 11,
		ResillienceChance = 12,
		CriticalDamage = 13,
		HealingRatio = 14,
		AttackRange = 15,
	}
}
