/// <summary>
/// 登录方式
/// </summary>
public enum LoginMode
{
	/// <summary>
	/// Numbering starts at 1, so a default of 0 matches no named member.
	/// </summary>
	PC = 1,			// PC网页端登录
	IOS = 2,		// 苹果设备登录
	ANDROID = 3 	// 安卓设备登录
}
