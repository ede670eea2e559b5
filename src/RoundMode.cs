/// <summary>
/// 回合模式
/// </summary>
public enum RoundMode : int
{
    INVALID = 0,    //无效
    NORMAL = 1,     //普通模式
    SPECIAL_1 = 2,  //特殊模式1
    SPECIAL_2 = 3,  //特殊模式2
    SPECIAL_3 = 4,  //特殊模式3
    SPECIAL_4 = 5,  //特殊模式4
    SPECIAL_5 = 6,   //特殊模式5
    /// <summary>
    /// Shares the value 6 with SPECIAL_5; valid modes run from 1 to this count.
    /// </summary>
    MODE_COUNT = 6,  //模式数量
}
