namespace AnimationOrTween
{
    /// <summary>
    /// When an animation completes, the tweener can disable itself.
    /// </summary>
    public enum DisableCondition
    {
        /// <summary>
        /// These share the -1 and 1 values of Direction's Reverse and Forward; keep them equal.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
