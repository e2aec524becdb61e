/*
 * Enum of two choices, defaulting to DoNothing as value zero.
 */
namespace AnimationOrTween
{
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}
