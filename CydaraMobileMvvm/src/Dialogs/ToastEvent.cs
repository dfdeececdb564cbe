/*
 * Enumerates four toast kinds: Info, Warn, Error and Success.
 */
namespace Cydara.Mobile.Mvvm.Dialogs
{
    public enum ToastEvent
    {
        Info,
        Warn,
        Error,
        Success
    }
}
