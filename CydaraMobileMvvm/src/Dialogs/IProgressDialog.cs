/*
 * Declares a disposable progress dialog contract: title, percentage and determinism flag, show and
 * hide, and a settable cancel action.
 */
namespace Cydara.Mobile.Mvvm.Dialogs
{
    using System;

    public interface IProgressDialog : IDisposable
    {
        bool IsDeterministic { get; set; }
        bool IsShowing { get; }
        int PercentComplete { get; set; }
        string Title { get; set; }
        void Hide();
        void SetCancel(Action onCancel, string cancelText = "Cancel");
        void Show();
        void SetCancelable(bool flag);
    }
}
