/// <summary>
/// Two enums: compare vectors by dot product or angle, interpolate by Lerp or Slerp.
/// </summary>
public enum VectorComparisonMode { Dot, Angle }
public enum VectorInterpolationMode { Lerp, Slerp }
