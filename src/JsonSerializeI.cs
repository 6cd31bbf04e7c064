/// <summary>
/// A request that writes itself as the JSON body sent to the server.
/// </summary>
public interface JsonSerializeI<T>
{
    string Serialize();
}
