/// <summary>
/// 语音播报模式
/// </summary>
public enum VoiceMode
{
    /// <summary>
    /// Man is 0, so an unset value means the male voice.
    /// </summary>
    Man,
    Woman,
}
