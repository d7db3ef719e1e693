/*
 * Maps an effect ID to a class name (MethodName) and its string parameters. Only ID, name, method
 * name and parameters are serialized. LoadMethod must run before the three method fields are used.
 * It turns MethodName into up to three instances, one from each of the general, server and
 * activity effect namespaces.
 */
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    /// <summary>
    /// 效果来源
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class EffectSource : ISource, IJSON
    {
        public EffectSource()
        {
            this.MethodValues = new List<string>();
        }

        //编号
        [ProtoBuf.ProtoMember(1), SourceField(Title = "效果编号")]
        public int EffectID { get; set; }

        //名称
        [ProtoBuf.ProtoMember(2), SourceField(Title = "名称")]
        public string Name { get; set; }

        //对应方法
        [ProtoBuf.ProtoMember(3), SourceField(Title = "对应方法")]
        public string MethodName { get; set; }

        //对应参数
        [ProtoBuf.ProtoMember(4), SourceField(Title = "对应参数")]
        public List<string> MethodValues { get; set; }

        //来源编号
        public int SourceID { get { return this.EffectID; } set { this.EffectID = value; } }

        //来源名称
        public string SourceName { get { return this.Name; } }

        //状态
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set; }

        //表格版本号
        public int SourceVersion { get; set; }

        /// <summary>
        /// The JSON form carries only the effect ID.
        /// </summary>
        public object ToJSON()
        {
            return new { ID = this.EffectID };
        }

        /// <summary>
        /// These public fields have no ProtoMember tag and are not serialized; each one stays null
        /// until LoadMethod finds a matching type.
        /// </summary>
        public IGeneralEffect GeneralMethod;
        public IServerEffect ServerMethod;
        public IActivityEffect ActivityMethod;

        /// <summary>
        /// Records that a load has been tried, so that each record resolves its types at most once.
        /// </summary>
        private bool _hasLoaded = false;
        public void LoadMethod()
        {
            // The flag is set before any lookup, so a name that resolves to no type is not
            // searched for again on later calls.
            if (_hasLoaded) return;

            _hasLoaded = true;
            // A value already in the field is kept; only a null field triggers a lookup in
            // "CYMEZO.Game.GeneralModule.Effects". The same pattern repeats for the server and
            // activity namespaces.
            if (this.GeneralMethod == null)
            {
                var type = TypeHelper.GetType(string.Format("CYMEZO.Game.GeneralModule.Effects.{0}", this.MethodName));
                if (type != null)
                {
                    // CreateInstance needs a public parameterless constructor. The cast throws
                    // InvalidCastException if the found type does not implement IGeneralEffect.
                    this.GeneralMethod = (IGeneralEffect)System.Activator.CreateInstance(type);
                }
            }
            if (this.ServerMethod == null)
            {
                var type = TypeHelper.GetType(string.Format("CYMEZO.Game.ServerModule.Effects.{0}", this.MethodName));
                if (type != null)
                {
                    this.ServerMethod = (IServerEffect)System.Activator.CreateInstance(type);
                }
            }
            if (this.ActivityMethod == null)
            {
                var type = TypeHelper.GetType(string.Format("CYMEZO.Game.ActivityModule.Effects.{0}", this.MethodName));
                if (type != null)
                {
                    this.ActivityMethod = (IActivityEffect)System.Activator.CreateInstance(type);
                }
            }
        }

        //初始化编辑器
        public void Initialize() { }
    }

}
