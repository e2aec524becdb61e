/// <summary>
/// Shape kinds; None is zero, so default-initialized fields read as None.
/// </summary>
public enum ShapeType
{
    None, 
    Box,
    Capsule,
    Sphere  
}
