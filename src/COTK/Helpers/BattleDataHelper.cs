/*
 * Extension methods on BattleData that keep one interrupted battle in a file and read it back, and
 * total the money and experience in its resource loot. Save serializes through SerializationHelper
 * and writes the bytes. Load, HasArchive and ClearArchive read, test and delete that same path.
 * Load does no existence check of its own, so HasArchive is how a caller tests for a saved battle
 * before loading it.
 */
using UnityEngine;
using System;
using COTK.Models;

using model;
using CYMEZO.Game;
using DrasaNia.Framework;
using DrasaNia;
using OBRONEX.BundleManager;

namespace COTK.Helpers
{
    public static class BattleDataHelper
    {
        // 过渡存档
        private static readonly string SAVE_PATH = @"bin001.dat";
       

        public static void Save(this COTK.Models.BattleData data)
        {
            byte[] bytes = DrasaNia.Framework.SerializationHelper.Serialize<COTK.Models.BattleData>(data);
            BundleFileUtils.writeFileByByte(SAVE_PATH, bytes);
        }

        /// <summary>
        /// The receiver is not used; the returned object comes only from the bytes in the file.
        /// </summary>
        public static COTK.Models.BattleData Load(this COTK.Models.BattleData data)
        {
            byte[] bytes = BundleFileUtils.loadFileByByte(SAVE_PATH);
            return DrasaNia.Framework.SerializationHelper.Deserialize<COTK.Models.BattleData>(bytes);
        }

        public static bool HasArchive(this COTK.Models.BattleData data)
        {
            return BundleFileUtils.checkFileExist(SAVE_PATH);
        }

        public static void ClearArchive(this COTK.Models.BattleData data)
        {
            BundleFileUtils.deleteFile(SAVE_PATH);
        }

        /// <summary>
        /// Every Money entry is added, so several money entries sum together; an empty loot list
        /// gives 0.
        /// </summary>
        public static int GetMoney(this COTK.Models.BattleData data)
        {
            int result = 0;
            foreach (GameValue gameValue in (data as COTK.Models.BattleData).resourceLoot)
            {
                if (gameValue.Type == GameValueType.Money)
                {
                    result += gameValue.Value;
                }
            }
            return result;
        }
        /// <summary>
        /// Same summing rule as GetMoney, applied to Exp entries.
        /// </summary>
        public static int GetExp(this COTK.Models.BattleData data)
        {
            int result = 0;
            foreach (GameValue gameValue in (data as COTK.Models.BattleData).resourceLoot)
            {
                if (gameValue.Type == GameValueType.Exp)
                {
                    result += gameValue.Value;
                }
            }
            return result;
        }
    }
}
