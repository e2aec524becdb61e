/// <summary>
/// Contract for types that produce their own JSON text through ToJSON.
/// </summary>
public interface IJSONEncodeable
{
    string ToJSON();
}
