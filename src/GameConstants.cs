/*
 * Holds the game's fixed settings as constants and static arrays that other classes read, such as
 * slot and color counts, round timings, outcome odds, payout ratio ranges, chip sizes and the
 * layout of the 24 animals, along with a small min/max pair type used for the ratio ranges.
 */
using System;

/// <summary>
/// Plain pair of integer bounds; the constructor only stores the two values and does not check that
/// Min is at most Max.
/// </summary>
public struct Range
{
	public int Min;
	public int Max;
	
	public Range(int min, int max)
	{
		Min = min;
		Max = max;
	}
}

/// <summary>
/// 游戏常量
/// </summary>
public class GameConstants
{
	public const int SLOT_COUNT = 15;
	public const int COLOR_COUNT = 3;
	public const int HISTORY_COUNT = 10;
	public const int TOTAL_ANIMAL_COUNT = 24;
	/// <summary>
	/// 24 animals at 15 degrees each cover 360 degrees, so the animals make one full circle.
	/// </summary>
	public const float ANGLE_PER_ANIMAL = 15.0f;

	/// <summary>
	/// GamePlay builds its countdown from this value, and the server's timeout replaces it on each
	/// new round.
	/// </summary>
	public const int ROUND_PLAY_TIME = 30;
	public const int ROUND_WAIT_TIME = 22;

	/// <summary>
	/// Measured in seconds left on the round countdown; GamePlay.Update fires the bet notice once,
	/// on the frame the time left drops to or below this value.
	/// </summary>
	public const float NOTIFY_BET_TIME = 15.0f;
	public const float NOTIFY_BEGIN_TIME = 1.0f;

    // 中奖系数(1 ~ 8)
    public const int NET_WIN_CHANCE = 8;

	/// <summary>
	/// Index 0 is a zero placeholder, and entries 1 to 6 add up to 0.90 + 5 × 0.02 = 1.00.
	/// </summary>
	public static float[] MODE_ODDS = {
        0,
        90 * 0.01f, // 无奖励
        2 * 0.01f, // 兔子
        2 * 0.01f, // 熊猫
        2 * 0.01f, // 猴子
        2 * 0.01f, // 狮子
        2 * 0.01f, // 黄金三闪
    };
	
	/// <summary>
	/// Index 0 is again a zero placeholder, and 0.45 + 0.10 + 0.45 adds up to 1.00.
	/// </summary>
	public static float[] EXT_MODE_ODDS = {
	 	0,
	 	0.45f, // 小三元
	 	0.10f, // 小三喜
	 	0.45f // 大三元
	};
	
	/// <summary>
	/// Four ranges indexed from 0, with no leading placeholder as in the odds arrays.
	/// </summary>
	public static Range[] RATIO_RANGE = {
		new Range(3, 8), // 小三元
		new Range(5, 15), // 小三喜
		new Range(12, 25), // 大三元
		new Range(25, 48) // 大三喜
	};
	
	public static int[] CHIP_SIZES = { 10, 50, 100 };
	
	public const int MAX_USER_PER_TABLE = 6;
	public const uint OFFLINE_MODE_INITIAL_GOLD = 10000;
	
	/// <summary>
	/// 24 entries, one per animal position, in the same count as TOTAL_ANIMAL_COUNT: 9 rabbits, 7
	/// monkeys, 4 pandas and 4 lions.
	/// </summary>
	public static AnimalType[] ANIMAL_ORDERS = {
        AnimalType.LION,
        AnimalType.RABBIT,
        AnimalType.MONKEY,
        AnimalType.RABBIT,
        AnimalType.PANDA,
        AnimalType.RABBIT,
        AnimalType.MONKEY,
        AnimalType.LION,
        AnimalType.PANDA,
        AnimalType.MONKEY,
        AnimalType.RABBIT,
        AnimalType.MONKEY,
        AnimalType.LION,
        AnimalType.RABBIT,
        AnimalType.MONKEY,
        AnimalType.RABBIT,
        AnimalType.PANDA,
        AnimalType.RABBIT,
        AnimalType.MONKEY,
        AnimalType.LION,
        AnimalType.PANDA,
        AnimalType.RABBIT,
        AnimalType.MONKEY,
        AnimalType.RABBIT
    };
    
	public const int REQUEST_TABLE_COUNT = 4;
	public const float MESSAGE_DISPLAY_TIME = 3.0f;

	public const float KEEP_ALIVE_INTERVAL = 20.0f;
	public const int GAME_MESSAGE_QUEUE_SIZE = 10;
	public const float GAME_MESSAGE_LIFE_TIME = 300.0f;
	public const float GAME_MESSAGE_REFRESH_TIME = 60.0f;

	public static string[] CHAT_MOTION_TEXT =
	{
		"大家好，很高兴见到各位！",
		"快出狮子呀！",
		"大家不要走，决战到天亮。",
		"输没了，回家拿钱去。",
		"太不仗义了，又出最小的兔子。",
		"哇！闪电了，发财喽！",
		"又被钻了空子，分没了。",
		"嘿嘿！不好意思我又赚了！"
	};
}
