/*
 * Defines the ushort command IDs carried by messages and compared against NetMessage.Command when
 * replies are handled. Values 0 to 3 are link-control commands. All other IDs fall into three
 * blocks that share their low offsets: requests start at 0x1000, acks at 0x6000 and notifications
 * at 0xB000.
 */
using UnityEngine;

public class NetMsgType
{
    /// <summary>
    /// Control commands sit below every block, so none of them can clash with a request, ack or
    /// notification ID.
    /// </summary>
    public const ushort NETMSG_KEEPALIVE			= 0; //保活指令
    public const ushort NETMSG_CHECKTIME            = 1;///< 校时指令
    public const ushort NETMSG_NETBUSY				= 2;//繁忙指令
    public const ushort NETMSG_TOOOLD				= 3;//版本过低

    //请求消息
    public const ushort ID_TReqMsgLoginAuth			= 0x1000;
    /// <summary>
    /// Request IDs run in order from offset 0x00 to 0x15. The matching ack and notification use the
    /// same offset, so the request at 0x100F pairs with the ack at 0x600F and the notification at
    /// 0xB00F.
    /// </summary>
    public const ushort ID_TReqMsgLoginGame			= 0x1001;
    public const ushort ID_TReqMsgLogoutGame		= 0x1002;
    public const ushort ID_TReqMsgGetRoomList		= 0x1003;
    public const ushort ID_TReqMsgLoginRoom			= 0x1004;
    public const ushort ID_TReqMsgLogoutRoom		= 0x1005;
    public const ushort ID_TReqMsgGetTableList		= 0x1006;
    public const ushort ID_TReqMsgLoginTable		= 0x1007;
    public const ushort ID_TReqMsgLogoutTable		= 0x1008;
    public const ushort ID_TReqMsgGetAlms			= 0x1009;
    public const ushort ID_TReqMsgChangeAvatar		= 0x100A;
    public const ushort ID_TReqMsgGetUserInfo		= 0x100B;
    public const ushort ID_TReqMsgGetUserBase		= 0x100C;
    public const ushort ID_TReqMsgGetUserExtend		= 0x100D;
    public const ushort ID_TReqMsgGetUserCurrency	= 0x100E;
    public const ushort ID_TReqMsgPayGame			= 0x100F;
    public const ushort ID_TReqMsgPayGameEx			= 0x1010;
    public const ushort ID_TReqMsgChatText			= 0x1011;
    public const ushort ID_TReqMsgBeginRound		= 0x1012;
    public const ushort ID_TReqMsgEndRound			= 0x1013;
    public const ushort ID_TReqMsgGameText			= 0x1014;
    public const ushort ID_TReqMsgChatMotion		= 0x1015;

    //应答消息
    public const ushort ID_TAckMsgLoginAuth			= 0x6000;
    /// <summary>
    /// An ack ID is its request ID plus 0x5000. For example, the room login request 0x1004 plus
    /// 0x5000 gives the ack 0x6004.
    /// </summary>
    public const ushort ID_TAckMsgLoginGame			= 0x6001;
    public const ushort ID_TAckMsgLogoutGame		= 0x6002;
    public const ushort ID_TAckMsgGetRoomList		= 0x6003;
    public const ushort ID_TAckMsgLoginRoom			= 0x6004;
    public const ushort ID_TAckMsgLogoutRoom		= 0x6005;
    public const ushort ID_TAckMsgGetTableList		= 0x6006;
    public const ushort ID_TAckMsgLoginTable		= 0x6007;
    public const ushort ID_TAckMsgLogoutTable		= 0x6008;
    public const ushort ID_TAckMsgGetAlms			= 0x6009;
    public const ushort ID_TAckMsgChangeAvatar		= 0x600A;
    public const ushort ID_TAckMsgGetUserInfo		= 0x600B;
    public const ushort ID_TAckMsgGetUserBase		= 0x600C;
    public const ushort ID_TAckMsgGetUserExtend		= 0x600D;
    public const ushort ID_TAckMsgGetUserCurrency	= 0x600E;
    public const ushort ID_TAckMsgPayGame			= 0x600F;
    public const ushort ID_TAckMsgPayGameEx			= 0x6010;
    public const ushort ID_TAckMsgChatText			= 0x6011;
    public const ushort ID_TAckMsgBeginRound		= 0x6012;
    public const ushort ID_TAckMsgEndRound			= 0x6013;
    public const ushort ID_TAckMsgGameText			= 0x6014;
    public const ushort ID_TAckMsgChatMotion		= 0x6015;

    //通知消息
    public const ushort ID_TNtyMsgLoginAuth			= 0xB000;
    /// <summary>
    /// A notification ID is its request ID plus 0xA000. For example, the table login request 0x1007
    /// plus 0xA000 gives 0xB007.
    /// </summary>
    public const ushort ID_TNtyMsgLoginGame			= 0xB001;
    public const ushort ID_TNtyMsgLogoutGame		= 0xB002;
    public const ushort ID_TNtyMsgGetRoomList		= 0xB003;
    public const ushort ID_TNtyMsgLoginRoom			= 0xB004;
    public const ushort ID_TNtyMsgLogoutRoom		= 0xB005;
    public const ushort ID_TNtyMsgGetTableList		= 0xB006;
    public const ushort ID_TNtyMsgLoginTable		= 0xB007;
    public const ushort ID_TNtyMsgLogoutTable		= 0xB008;
    public const ushort ID_TNtyMsgGetAlms			= 0xB009;
    public const ushort ID_TNtyMsgChangeAvatar		= 0xB00A;
    public const ushort ID_TNtyMsgGetUserInfo		= 0xB00B;
    public const ushort ID_TNtyMsgGetUserBase		= 0xB00C;
    public const ushort ID_TNtyMsgGetUserExtend		= 0xB00D;
    public const ushort ID_TNtyMsgGetUserCurrency	= 0xB00E;
    public const ushort ID_TNtyMsgPayGame			= 0xB00F;
    public const ushort ID_TNtyMsgPayGameEx			= 0xB010;
    public const ushort ID_TNtyMsgChatText			= 0xB011;
    public const ushort ID_TNtyMsgBeginRound		= 0xB012;
    public const ushort ID_TNtyMsgEndRound			= 0xB013;
    public const ushort ID_TNtyMsgGameText			= 0xB014;
    public const ushort ID_TNtyMsgChatMotion		= 0xB015;
    /// <summary>
    /// This ID lies in the notification block at offset 0xFF, well above the 0x15 that the paired
    /// IDs reach, so it cannot collide with them.
    /// </summary>
    public const ushort ID_AckAnimalOrders			= 0xB0FF; //动物排列（单机调试）

}
