using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    /// <summary>
    /// 游戏管理权限
    /// </summary>
    [ProtoContract]
    public class GamePermission
    {
        /// <summary>
        /// 角色编号
        /// </summary>
        [ProtoMember(1)]
        public Guid GamerID = Guid.Empty;

        /// <summary>
        /// 权限列表
        /// </summary>
        [ProtoMember(2)]
        public List<int> PermissionList = new List<int>();
    }
}
