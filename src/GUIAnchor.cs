/// <summary>
/// Four corner anchors, with LowerLeft as the default zero value.
/// </summary>
public enum GUIAnchor
{
    LowerLeft,
    LowerRight,
    TopLeft,
    TopRight
}
