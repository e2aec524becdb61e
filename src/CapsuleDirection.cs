/// <summary>
/// Picks one of three axes, with default values 0, 1 and 2.
/// </summary>
public enum CapsuleDirection
{
    X,
    Y,
    Z
}
