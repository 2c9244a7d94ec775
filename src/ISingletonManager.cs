/// <summary>
/// A persistent manager that MetaManager keeps and sends its messages to.
/// </summary>
public interface ISingletonManager
{
    void OnReceive(MetaManager.ManagerMessage message);
}
