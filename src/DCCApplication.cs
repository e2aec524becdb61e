/// <summary>
/// Enum of Max, Maya, HumanIK and Custom, valued 0 to 3.
/// </summary>
public enum DCCApplication
{
    Max,
    Maya,
    HumanIK,
    Custom
}
