namespace AnimationOrTween
{
    /// <summary>
    /// 动画或补间播放完毕之后,对物体对象是否禁用所做出的动作
    /// What to do with the target when the animation or tween finishes.
    /// </summary>
    public enum DisableCondition
    {
        DoNotDisable = 0,   //不禁用
        DisableAfterForward = 1,    //顺序播放之后禁用
        /// <summary>
        /// The values follow the sign of Direction, so -1 pairs with Reverse and 1 with Forward.
        /// </summary>
        DisableAfterReverse = -1,   //逆序播放之后禁用
    }
}
