/// <summary>
/// 房间类型
/// </summary>
public enum RoomType : int
{
    INVALID = 0,    //无效
    TRAINEE = 1,    //练习场
    JUNIOR = 2,     //初级场
    MIDLEVEL = 3,   //中级场
    SENIOR = 4,     //高级场
    /// <summary>
    /// Shares the value 4 with SENIOR; valid types run from 1 to this count.
    /// </summary>
    ROOM_TYPE_COUNT = 4,    //房间类型数量
}
