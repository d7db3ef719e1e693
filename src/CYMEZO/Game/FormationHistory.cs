/*
 * Stores formation groups: a numbered group, its formation ID and the heroes placed in it, with
 * the formation's static data fetched lazily. FormationHero maps a flat slot index to a line and a
 * column in a three-column grid.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class FormationGroup
    {
        [ProtoMember(1)]
        public int Group;
        [ProtoMember(2)]
        public int FormationID;
        [ProtoMember(3)]
        public List<FormationHero> HeroList = new List<FormationHero>();
        private FormationSource _data;
        /// <summary>
        /// Not a protobuf member, so every deserialized group starts at -1.
        /// </summary>
        public int Fighting = -1;
        public FormationSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_data) && FormationID > 0)
                    _data = SourceCache<FormationSource>.GetSource(FormationID);

                return _data;
            }
        }
    }

    [ProtoContract]
    public class FormationHero
    {
        [ProtoMember(1)]
        public Guid HeroUniqueID;
        [ProtoMember(2)]
        public int LineIndex;
        [ProtoMember(3)]
        public int Column;
        [ProtoMember(4)]
        public bool IsLeader;

        public FormationHero() { }

        /// <summary>
        /// Column is slotIndex modulo 3, so slot 7 gives column 1. LineIndex comes from
        /// MathHelper.DivideLess of the same index by 3.
        /// </summary>
        public FormationHero(int slotIndex)
        {
            LineIndex = MathHelper.DivideLess(slotIndex, 3d);
            Column = slotIndex % 3;
        }
    }
}
