/*
 * Links a monster to one skill by ID and level, and lazily resolves the full skill definition from
 * SourceCache. The entry is serialized both through protobuf and as a compact caret-separated
 * string for the editor.
 */
using System.Text;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 物种技能
    /// </summary>
    [ProtoContract]
    public class MobSkill : IExpUser, ISourceEntity
    {
        private SkillSource _data;

        /// <summary>
        /// 技能ID
        /// </summary>
        [ProtoMember(1)]
        public int SkillID { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        [ProtoMember(2)]
        public int Level { get; set; }

        /// <summary>
        /// 经验
        /// </summary>
        [ProtoMember(3)] 
        public int Exp { get; set; }

        #region 实现接口

        /// <summary>
        /// 序列化
        /// </summary>
        public string Serialize()
        { 
            StringBuilder builder = new StringBuilder();

            // The output is SkillID, a caret, then Level, so SkillID 12 at Level 3 gives "12^3".
            // Exp is not written, so it is kept only through protobuf.
            builder.Append(SkillID).Append("^");
            builder.Append(Level);

            return builder.ToString();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");

            // The parts are read in the same positions that Serialize writes them, with 0 given as
            // the fallback value for each.
            SkillID = paramArray.GetInt(0, 0);
            Level = paramArray.GetInt(1, 0);
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return Data.Name; }
            // Assignments are discarded, and the name always comes from the resolved skill
            // definition.
            set { }
        }

        #endregion

        /// <summary>
        /// 技能对象
        /// </summary>
        public SkillSource Data
        {
            get
            {
                // The cache is queried again whenever the held reference fails validation, but
                // only for a positive SkillID. With an ID of 0 or less, the current value is
                // returned, which is null at first.
                if (!SourceHelper.ValidateSource(_data) && SkillID > 0)
                {
                    _data = SourceCache<SkillSource>.GetSource(SkillID);
                }

                return _data;
            }
        }

        /// <summary>
        /// 等级上限
        /// </summary>
        public int MaxLevel
        {
            // The level cap comes from the skill definition's TotalLevel, not from this entry.
            get { return Data.TotalLevel; }
        }
    }
}
