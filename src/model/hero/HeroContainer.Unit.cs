/*
 * The 3-D model side of HeroContainer: a container made for a battle unit keeps that unit; one
 * made from a Hero record builds its unit (as a defender) on first use.
 */
using COTK.Models;

namespace model.hero
{
    public partial class HeroContainer
    {
        private HeroUnitModel unitModel;

        public HeroContainer(HeroUnitModel unitModel, int roomID)
        {
            Hero = new CYMEZO.Game.Hero();
            this.unitModel = unitModel;
        }

        public HeroUnitModel getHero()
        {
            if (unitModel == null)
            {
                unitModel = utils.HeroUtils.createHeroData(Hero.HeroID, Hero.Exp, GameSide.defencer);
            }
            return unitModel;
        }
    }
}
