using CYMEZO.Game;
using DrasaNia.Framework;
using DrasaNia.Framework.IO;
using DrasaNia.Framework.Memory;

namespace AssemblyCSharp
{
    public class LootAnalyzer
    {


        public LootAnalyzer()
        {
        }
    }
}
