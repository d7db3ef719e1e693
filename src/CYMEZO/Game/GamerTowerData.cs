/*
 * Protobuf tower run state: chosen tower and difficulty, current and reward floors, opponents,
 * hero HP, energy and daily resets. The tower definition is fetched lazily from SourceCache by
 * TowerID.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerTowerData
    {
        public Boolean HasInit
        {
            // A TowerID of 0 or below means no tower has been chosen.
            get { return (this.TowerID > 0); }
        }

        [ProtoMember(1)]
        public Int32 TowerID;
        [ProtoMember(2)]
        public TowerDifficulty Difficulty;
        [ProtoMember(3)]
        public Int32 CurrentFloor;
        [ProtoMember(4)]
        public List<BattleGamer> BattleGamerList = new List<BattleGamer>();
        [ProtoMember(5)]
        public List<TowerHero> BattleHeroList = new List<TowerHero>();
        [ProtoMember(6)]
        public Int32 Energy;
        [ProtoMember(7)]
        public Int32 CurrentRewardFloor;
        [ProtoMember(8)]
        public Int32 DailyResetTimes;

        private TowerSource _data;

        public TowerSource Data
        {
            get
            {
                // Loads only while the cache is null, so changing TowerID afterwards keeps
                // returning the old tower. A null lookup result is retried on the next read.
                if (this._data == null)
                {
                    this._data = SourceCache<TowerSource>.GetSource(this.TowerID);
                }
                return (this._data);
            }
        }
    }
}
