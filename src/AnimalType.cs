/// <summary>
/// 动物类型
/// </summary>
public enum AnimalType : int
{
    INVALID = 0,    //无效
    RABBIT = 1,     //兔子
    MONKEY = 2,     //猴子
    PANDA = 3,      //熊猫
    LION = 4,       //狮子
    /// <summary>
    /// Shares the value 4 with LION, so it also equals the highest valid type; parsing 4 by name
    /// may yield either.
    /// </summary>
    ANIMAL_COUNT = 4    //动物类型数量
}
