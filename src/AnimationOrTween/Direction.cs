/*
 * Enum of tween play directions, signed so Reverse and Forward are opposites.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        /// <summary>
        /// Toggle sits at zero between the two signed directions.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
