/// <summary>
/// Contract for objects that receive repeated Update calls and a final Dispose.
/// </summary>
public interface ISessionManaged
{
    void Update();
    void Dispose();
}
