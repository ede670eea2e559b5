/// <summary>
/// 房间号
/// </summary>
public enum RoomId : int
{
    INVALID = 0,    //无效
    ROOM1 = 1,      //房间1
    ROOM2 = 2,      //房间2
    ROOM3 = 3,      //房间3
    ROOM4 = 4,      //房间4
    /// <summary>
    /// Shares the value 4 with ROOM4; valid ids run from 1 to this count.
    /// </summary>
    ROOM_COUNT = 4,  //房间数量
}
