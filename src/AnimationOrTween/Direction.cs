namespace AnimationOrTween
{
    /// <summary>
    /// 在动画和补间播放时的方向
    /// Animation or tween direction.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        /// <summary>
        /// The sign carries meaning: Reverse is -1, Toggle 0, Forward 1.
        /// </summary>
        Toggle,
        Forward,
    }
}
