/// <summary>
/// 扩展玩法模式
/// </summary>
public enum ExtendMode : int
{
    INVALID = 0,        //无效
    ZHUANG = 1,         //庄
    HE = 2,             //和局
    XIAN = 3,           //闲
    /// <summary>
    /// Shares the value 3 with XIAN, so the count equals the last valid mode.
    /// </summary>
    EXTEND_MODE_COUNT = 3   //模式数量
}
