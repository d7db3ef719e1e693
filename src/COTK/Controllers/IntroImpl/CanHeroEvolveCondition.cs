using COTK.Helpers;
using OBRONEX.IntroSystem;
using model.hero;
using model;

namespace COTK.Controllers.IntroImpl
{
    /// <summary>
    /// Tutorial condition that holds when the cached gamer owns at least one hero with the given
    /// name that HeroContainerHelpers.CanEvolve accepts. The step and UI ID are ignored.
    /// </summary>
    public class CanHeroEvolveCondition : ICondition
    {
        private string _heroName;
        public CanHeroEvolveCondition(string heroName)
        {
            _heroName = heroName;
        }

        public bool match(int step, string UIID)
        {
            // Compares names exactly against Hero.Data.Name.
            var heroes = LocalCache.Gamer.HeroList.FindAll(u => u.Hero.Data.Name == _heroName);
            if (heroes != null)
            {
                var validHeroes = heroes.FindAll(u => HeroContainerHelpers.CanEvolve(u)); 
                if (validHeroes != null)
                {
                    return validHeroes.Count > 0;
                }
            }
            return false;
        }

        public void onConditionOver()
        {
        }
    }
}
