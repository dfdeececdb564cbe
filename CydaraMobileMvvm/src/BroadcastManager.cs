namespace Cydara.Mobile.Mvvm
{
    /// <summary>
    /// Registered by Init; nothing calls a member of it yet.
    /// </summary>
    public interface IBroadcastManager
    {
    }

    public class BroadcastManager : IBroadcastManager
    {
    }
}
