/// <summary>
/// 灯光颜色
/// </summary>
public enum LightColor : int
{
    INVALID = 0,            //无效
    RED = 1,                //红色
    GREEN = 2,              //绿色
    YELLOW = 3,             //黄色
    /// <summary>
    /// Shares the value 3 with YELLOW; valid colours run from 1 to this count.
    /// </summary>
    LIGHT_COLOR_COUNT = 3,  //颜色类型数量
}
