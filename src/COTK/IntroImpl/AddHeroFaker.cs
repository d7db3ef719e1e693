/*
 * Tutorial data faker that loads a serialized HeroData from an asset bundle, wraps each hero in a
 * HeroContainer and appends them to the cached gamer's hero list. Later it removes exactly those
 * containers again.
 */
using System.Collections.Generic;
using COTK.Helpers;
using COTK.Models;
using UnityEngine;
using OBRONEX.BattleModel;
using OBRONEX.IntroSystem;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;
using model.hero;

namespace COTK.IntroImpl
{
    public class AddHeroFaker : IDataFaker
    {
        List<HeroContainer> heroAdded;

        string filePath;
        AssetBundle bundle;

        public AddHeroFaker(AssetBundle bundle, string path)
        {
            this.bundle = bundle;
            this.filePath = path;
        }

        public void FakeData()
        {
            // The asset named by filePath is read from the bundle given at construction.
            TextAsset ast = (TextAsset)bundle.Load(filePath);
            byte[] bys = TextAssetHelper.Object2ByteArray(ast);
            COTK.Models.HeroData dt = SerializationHelper.Deserialize<COTK.Models.HeroData>(bys);

            heroAdded = new List<HeroContainer>();

            foreach(Hero heroData in dt.heroes)
            {
                heroAdded.Add(new HeroContainer(heroData));
            }

            LocalCache.Gamer.HeroList.AddRange(heroAdded);
        }

        /// <summary>
        /// Needs FakeData to have run first, since it walks the list that FakeData creates.
        /// </summary>
        public void RestoreData()
        {
            heroAdded.ForEach((HeroContainer u) =>
            {
                LocalCache.Gamer.HeroList.Remove(u);
            });
        }
    }
}
