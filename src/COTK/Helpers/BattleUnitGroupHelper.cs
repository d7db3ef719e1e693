/*
 * Splits the server's battle groups into attacker and defender sides by group number, and turns
 * one side into a hero list or into a WaveList. Odd group numbers are attackers and the rest are
 * defenders. Each hero column in a group becomes one wave whose slots are indexed by the hero's
 * lane. GetWaveList can also drop dead heroes, keeps only Rookie heroes, and copies rank and
 * remaining HP into each new UnitData.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using COTK.Models;

using model;
using DrasaNia.Framework;
using DrasaNia;

namespace COTK.Helpers
{
    public static class BattleUnitGroupHelper
    {
        private enum WaveSide
        {
            ATKER_SIDE,
            DEFER_SIDE,
        }

		/// <summary>
		/// Number of slots in each wave, indexed by LineIndex, so LineIndex must be 0 to 2.
		/// </summary>
		private static readonly int MAX_COLUMN = 3;

        public static List<CYMEZO.Game.BattleHeroInfo> GetBattleHeroes(this List<CYMEZO.Game.BattleGroupInfo> list, GameSide side)
        {
            List<CYMEZO.Game.BattleHeroInfo> hlist = new List<CYMEZO.Game.BattleHeroInfo>();
            // A side other than attacker or defencer leaves waveside null, which matches no group
            // and yields an empty list.
            WaveSide? waveside = null;
            if (side == GameSide.attacker) waveside = WaveSide.ATKER_SIDE;
            else if (side == GameSide.defencer) waveside = WaveSide.DEFER_SIDE;
            
            foreach (CYMEZO.Game.BattleGroupInfo group in list)
            {
                if (GetSide(group.Group) == waveside)
                {
                    hlist.AddRange(group.HeroInfoList);
                }
            }
            return hlist;
        }

        public static WaveList GetWaveList(this List<CYMEZO.Game.BattleGroupInfo> list, GameSide side, bool ignoreDead = true)
        {
            WaveSide? waveside = null;
            if (side == GameSide.attacker) waveside = WaveSide.ATKER_SIDE;
            else if (side == GameSide.defencer) waveside = WaveSide.DEFER_SIDE;
            WaveList result = new WaveList(BattleConstants.LINECOUNT);
            foreach (CYMEZO.Game.BattleGroupInfo group in list)
            {
                if (GetSide(group.Group) == waveside)
                {
                    // With several matching groups, the last group's formation ID is kept, and all
                    // their columns are appended to the same WaveList.
                    result.formationID = group.UsingFormationID;
                    int maxColumn = 0;
                    foreach (CYMEZO.Game.BattleHeroInfo info in group.HeroInfoList)
                    {
                        if (info.Column > maxColumn)
                        {
                            maxColumn = info.Column;
                        }
                    }
                   
                    // Columns run from 0 to the highest column used; a column with no heroes still
                    // adds an all-null wave.
                    for (int i = 0; i <= maxColumn; i++)
                    {
                        IEnumerable<CYMEZO.Game.BattleHeroInfo> rowHeroInfo = group.HeroInfoList.Where(u => u.Column == i);
                        UnitData[] wave = new UnitData[MAX_COLUMN];
                        foreach (CYMEZO.Game.BattleHeroInfo info in rowHeroInfo)
                        {
                            if (info.HP == 0 && ignoreDead)
                            {
                                continue;
                            }
                            int ID = MobIDTransfer.GetHeroID(info);
                            CYMEZO.Game.HeroSource hero = SourceCache<CYMEZO.Game.HeroSource>.GetSource(MobIDTransfer.GetHeroID(info));
                            // Only heroes whose source type is Rookie become units; all others are
                            // skipped.
                            if (hero.Type != CYMEZO.Game.HeroType.Rookie)
                            {
                                continue;
                            }
                            UnitData ud = new UnitData(info, true);
                            ud.Rank = info.Rank;
                            // initHP is set only for positive HP, so with ignoreDead false a 0-HP
                            // hero keeps whatever initHP the constructor gave it.
                            if (info.HP > 0)
                            {
                                ud.initHP = info.HP;
                            }
                            ud.side = side;
                            wave[info.LineIndex] = ud;
                        }
                        // Each wave is added with column * 30 as its second argument, for example
                        // 60 for column 2.
                        result.addWave(wave, i * 30);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Odd groups map to ATKER_SIDE. Even groups map to DEFER_SIDE, and so do negative odd
        /// groups, since -1 % 2 is -1 in C#.
        /// </summary>
        private static WaveSide GetSide(int group)
        {
            return (WaveSide)(group % 2 == 1 ? 0 : 1);
        }
    }
}
