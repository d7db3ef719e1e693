/*
 * Tutorial data faker that replaces the cached battle with one deserialized from a named bundle
 * asset and flags it as a tutorial battle.
 */
using COTK.Helpers;
using COTK.Models;
using UnityEngine;
using OBRONEX.BattleModel;
using OBRONEX.IntroSystem;
using CYMEZO.Game;
using DrasaNia.Framework;
using model.hero;
using model;

namespace COTK.Controllers.IntroImpl
{
    public class BattleDataFaker : IDataFaker
    {
        AssetBundle assetBundle;
        string battleName;

        public BattleDataFaker(AssetBundle ast,string battleName)
        {
            this.assetBundle = ast;
            this.battleName = battleName;
        }

        public void FakeData()
        {
            TextAsset ast = (TextAsset)assetBundle.Load(battleName);
            byte[] bys = TextAssetHelper.Object2ByteArray(ast);
            // This overwrites LocalCache.battleData outright; whatever battle data was cached
            // before is dropped.
            LocalCache.battleData = SerializationHelper.Deserialize<BattleData>(bys);
            LocalCache.battleData.IsTutorial = true;
        }

        public void RestoreData()
        {
            
        }
    }
}
