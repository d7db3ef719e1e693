/*
 * Protobuf snapshot of one combatant: identity, fighting value, formation and full hero list. A
 * derived, unserialized SimpleHeroInfoList copies each hero's core fields once and keeps them
 * until Reset clears the cache, so callers must call Reset after replacing or editing
 * HeroInfoList.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleGamer
    {
        /// <summary>
        /// Cache for SimpleHeroInfoList. It is not a proto member, so it is never sent and starts
        /// null after deserialization.
        /// </summary>
        private List<BattleHeroInfo> _simpleHeroInfoList;
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]
        public Int32 Fighting;
        [ProtoMember(3)]
        public Int32 FormationID;
        [ProtoMember(4)]
        public List<BattleHeroInfo> HeroInfoList = new List<BattleHeroInfo>();
        [ProtoMember(5)]
        public String Name;
        [ProtoMember(6)]
        public String Avatar;
        [ProtoMember(7)]
        public Int32 Level;

        public List<BattleHeroInfo> SimpleHeroInfoList
        {
            get
            {
                if (this._simpleHeroInfoList == null)
                {
                    this._simpleHeroInfoList = new List<BattleHeroInfo>();
                    foreach (BattleHeroInfo heroInfo in this.HeroInfoList)
                    {
                        // Copies only MobID, Level, Rank and IsLeader; position, equipment, skills
                        // and HP stay at their defaults in the copies.
                        this._simpleHeroInfoList.Add(
                            new BattleHeroInfo
                            {
                                MobID = heroInfo.MobID,
                                Level = heroInfo.Level,
                                Rank = heroInfo.Rank,
                                IsLeader = heroInfo.IsLeader
                            }
                        );
                    }
                }
                return (this._simpleHeroInfoList);
            }
        }

        public void Reset()
        {
            this._simpleHeroInfoList = null;
        }

    }
}
