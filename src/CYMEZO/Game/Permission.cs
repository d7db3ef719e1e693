/*
 * Guild officer permissions with sequential codes 1 to 6. They are not bit flags, since 0x0003
 * equals 0x0001 combined with 0x0002.
 */
namespace CYMEZO.Game
{
	public enum Permission
	{
		ChangeTitle = 0x0001,  		//变更职责
		Kick = 0x0002,   			//踢出工会成员
		ChangeAnnouncement = 0x0003,  //修改公会公告
		Approval = 0x0004,			//审批加入工会请求
		Dissolve= 0x0005,  		//解散工会
 		ChangeIcon = 0x0006,  	//更改工会徽记
	}
}
