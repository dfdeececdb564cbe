using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm.Dialogs
{
    /// <summary>
    /// Contract for dialog service
    /// </summary>
    public interface IDialogs
    {
        /// <summary>
        /// Show action sheet
        /// </summary>
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons);

        /// <summary>
        /// Show an alert
        /// </summary>
        void Alert(string message, string title = null, string okText = "Ok", Action onOk = null);

        /// <summary>
        /// Show an alert
        /// </summary>
        Task AlertAsync(string message, string title = null, string okText = "Ok");

        /// <summary>
        /// Show confirm dialog
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = null, string okText = "Ok", string cancelText = "Cancel");

        /// <summary>
        /// Show confirm dialog
        /// </summary>
        void Confirm(string message, string title, Action<bool> onConfirm, string okText = "Ok", string cancelText = "Cancel");

        /// <summary>
        /// Create a new progress dialog
        /// </summary>
        /// <param name="title">Title to show on dialog</param>
        /// <param name="onCancel">An action to perform when user selects cancel</param>
        /// <param name="cancelText">Text for cancel action</param>
        /// <param name="show">show the dialog immediately or not</param>
        IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show);

        /// <summary>
        /// Show the loading indicator
        /// </summary>
        void ShowLoading(string title = null);

        /// <summary>
        /// Hide the loading indicator
        /// </summary>
        void HideLoading();

        /// <summary>
        /// Show a success toast
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="description">Description</param>
        void SuccessToast(string title, string description = null);

        /// <summary>
        /// Show a warn toast
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="description">Description</param>
        void WarnToast(string title, string description = null);

        /// <summary>
        /// Show an error toast
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="description">Description</param>
        void ErrorToast(string title, string description = null);

        /// <summary>
        /// Show an info toast
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="description">Description</param>
        void InfoToast(string title, string description = null);

        /// <summary>
        /// Unlike the toasts, a snack bar takes its colours directly and runs onAction when its
        /// action text is tapped.
        /// </summary>
        void SnackBar(string title, string actionText, Color backgroundColor, Color textColor, Color actionTextColor, Action onAction);
    }
}
