/*
 * Adapts the Android progress dialog to IProgressDialog. Title sets the shown message,
 * PercentComplete maps to Progress, and IsDeterministic is the inverse of Indeterminate. A
 * callback stored by SetCancel runs after the base dialog is cancelled.
 */
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using System;

namespace Cydara.Mobile.Mvvm.Dialogs
{
    public class ProgressDialogInternal : ProgressDialog, IProgressDialog
    {
        private string message;

        private Action onCancel;

        public ProgressDialogInternal(Context context)
            : base(context)
        {
        }

        public string Title
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                SetMessage(message);
            }
        }

        public int PercentComplete
        {
            get
            {
                return Progress;
            }
            set
            {
                Progress = value;
            }
        }

        public bool IsDeterministic
        {
            get
            {
                return !Indeterminate;
            }
            set
            {
                // Inverted because Android's flag means no known progress, so IsDeterministic =
                // true switches to a measured bar.
                Indeterminate = !value;
            }
        }

        public void SetCancel(Action onCancel, string cancelText = "Cancel")
        {
            // A later call replaces any earlier callback.
            this.onCancel = onCancel;
        }

        public override void Cancel()
        {
            // Base cancellation runs before the callback; with no callback set, only the base
            // runs.
            base.Cancel();
            if (onCancel != null)
            {
                onCancel();
            }
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

    }
}
