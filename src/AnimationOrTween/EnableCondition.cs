namespace AnimationOrTween
{
    /// <summary>
    /// 当物体被禁用时候的状态下, 对于播放动作的状态
    /// What to do if the target happens to be disabled.
    /// </summary>
    public enum EnableCondition
    {
        DoNothing = 0,  //不做任何操作
        /// <summary>
        /// Value 1; DoNothing is 0 and is the default.
        /// </summary>
        EnableThenPlay, //先启用,再播放
    }
}
