/*
 * An empty class with only a parameterless constructor and no state.
 */
using CYMEZO.Game;
using DrasaNia.Framework;

namespace AssemblyCSharp
{
    public class LootAnalyzer
    {


        public LootAnalyzer()
        {
        }
    }
}
