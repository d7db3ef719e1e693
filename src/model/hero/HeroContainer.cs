/*
 * A hero as the screens handle it: the Hero record plus what a list row shows (whole hero or
 * fragment with its counts, the item or mob it stands for, cached power and sell price). HP is
 * the hero's maximum from its mob curve and equipment; in the tower the current HP is the one the
 * tower data keeps for this hero (full when it has none), and a rival's current HP is the one its
 * battle gamer keeps for the hero's mob. The 3-D model side is in HeroContainer.Unit.cs.
 */
using CYMEZO.Game;

namespace model.hero
{
    public partial class HeroContainer
    {
        public HeroContainer(Hero hero)
        {
            Hero = hero;
        }

        public Hero Hero;
        public ContainerType type;
        public int FragmentCount;
        public int FragmentTotal;
        public int itemID;
        public int mobID;
        public int SellPrice;
        public int HeroPower;

        public int getMaxHp()
        {
            return CYMEZO.Game.HeroHelper.GetAttributeValue(Hero, AttributeType.MaxHitPoint);
        }

        public int getCurrentHp()
        {
            TowerHero towerHero = LocalCache.Gamer.TowerData.BattleHeroList.Find(t => t.HeroID == Hero.UniqueID);
            return towerHero != null ? towerHero.HP : getMaxHp();
        }

        public int getCurrentRivalHp(BattleGamer rival)
        {
            BattleHeroInfo info = rival.HeroInfoList.Find(h => h.MobID == mobID);
            return info != null ? info.HP : getMaxHp();
        }
    }
}
