/*
 * Turns platform-specific dialog primitives into a shared dialog API. Subclasses supply confirm,
 * alert, action-sheet, toast, snackbar and progress-dialog primitives, and this class adds
 * awaitable wrappers built on TaskCompletionSource, a single loading indicator and toasts colored
 * from Navigation.Instance.ToastConfig. The async wrappers complete their task from the callback
 * they hand to the primitive, so each task finishes only when the subclass invokes that callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm.Dialogs
{
    public abstract class AbstractDialogs : IDialogs
    {
        protected const string DefaultOkText = "Ok";
        protected const string DefaultCancelText = "Cancel";

        /// <summary>
        /// Holds the one loading dialog shared by ShowLoading and HideLoading; it is null whenever
        /// no loading dialog is held.
        /// </summary>
        IProgressDialog loadingProgress;

        public abstract void Confirm(string message, string title, Action<bool> onConfirm, string okText = "Ok", string cancelText = "Cancel");
        protected abstract void ActionSheet(string title, ActionSheetOption[] options, ActionSheetOption destructive = null, ActionSheetOption cancel = null);
        public abstract void Alert(string message, string title, string okText, Action onOk = null);
        protected abstract IProgressDialog CreateDialogInstance();

        protected abstract void Toast(ToastEvent @event, string title, string description, Color backgroundColor, Color textColor);
        public abstract void SnackBar(string title, string actionText, Color backgroundColor, Color textColor, Color actionTextColor, Action onAction);

        /// <summary>
        /// On first call this creates a dialog and shows it at once, with no cancel action. A later
        /// call reuses a hidden instance, which keeps the title it was created with.
        /// </summary>
        public virtual void ShowLoading(string title = null)
        {
            if (loadingProgress == null)
            {
                loadingProgress = Loading(title, null, null, true);
            }
            else if (!loadingProgress.IsShowing)
            {
                loadingProgress.Show();
            }
        }

        /// <summary>
        /// Disposes and releases the dialog only while it is showing, so the next ShowLoading
        /// builds a fresh one.
        /// </summary>
        public virtual void HideLoading()
        {
            if (loadingProgress != null && loadingProgress.IsShowing)
            {
                loadingProgress.Hide();
                loadingProgress.Dispose();
                loadingProgress = null;
            }
        }

        /// <summary>
        /// The task resolves with the label of the chosen option, or stays pending until an
        /// option's action runs. TrySetResult lets only the first choice count.
        /// </summary>
        public virtual Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>();
            ActionSheetOption cancelOption = cancel != null
                ? new ActionSheetOption(cancel, () => tcs.TrySetResult(cancel))
                : null;
            ActionSheetOption destructiveOption = destructive != null
                ? new ActionSheetOption(destructive, () => tcs.TrySetResult(destructive))
                : null;
            var options = new List<ActionSheetOption>();
            // Each lambda captures its own loop variable, so every option reports its own label.
            foreach (var btn in buttons)
                options.Add(new ActionSheetOption(btn, () => tcs.TrySetResult(btn)));

            this.ActionSheet(title, options.ToArray(), destructiveOption, cancelOption);

            return tcs.Task;
        }

        /// <summary>
        /// A null okText falls back to "Ok". The task completes when the subclass invokes onOk.
        /// </summary>
        public virtual Task AlertAsync(string message, string title = null, string okText = "Ok")
        {
            var tcs = new TaskCompletionSource<object>();

            Alert(message, title, okText ?? DefaultOkText, () => tcs.TrySetResult(null));

            return tcs.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = "Ok", string cancelText = "Cancel")
        {
            var tcs = new TaskCompletionSource<bool>();

            // The subclass's confirm callback supplies the bool result directly.
            Confirm(message, title, x => tcs.TrySetResult(x), okText, cancelText);

            return tcs.Task;
        }

        /// <summary>
        /// Builds a non-deterministic progress dialog. For example, Loading("Saving", null, null,
        /// true) gets cancel text "Cancel", is not cancelable and is shown immediately.
        /// </summary>
        public virtual IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show)
        {
            return Progress(title, show, cancelText ?? DefaultCancelText, false, onCancel);
        }

        /// <summary>
        /// All four toast variants use white text and take their background color from the shared
        /// toast configuration.
        /// </summary>
        public virtual void SuccessToast(string title, string description = null)
        {
            this.Toast(ToastEvent.Success, title, description, Navigation.Instance.ToastConfig.SuccessColor, Color.White);
        }

        public virtual void WarnToast(string title, string description = null)
        {
            this.Toast(ToastEvent.Warn, title, description, Navigation.Instance.ToastConfig.WarningColor, Color.White);
        }

        public virtual void ErrorToast(string title, string description = null)
        {
            this.Toast(ToastEvent.Error, title, description, Navigation.Instance.ToastConfig.ErrorColor, Color.White);
        }

        public virtual void InfoToast(string title, string description = null)
        {
            this.Toast(ToastEvent.Info, title, description, Navigation.Instance.ToastConfig.InfoColor, Color.White);
        }

        IProgressDialog Progress(
            string title,
            bool autoShow,
            string cancelText,
            bool isDeterministic,
            Action onCancel)
        {
            var dialog = this.CreateDialogInstance();
            dialog.Title = title;
            dialog.IsDeterministic = isDeterministic;

            // A dialog is cancelable only when a cancel action is supplied; otherwise the cancel
            // text is ignored.
            if (onCancel != null)
            {
                dialog.SetCancelable(true);
                dialog.SetCancel(onCancel, cancelText ?? DefaultCancelText);
            }
            else
            {
                dialog.SetCancelable(false);
            }

            if (autoShow)
                dialog.Show();

            return dialog;
        }
    }
}
