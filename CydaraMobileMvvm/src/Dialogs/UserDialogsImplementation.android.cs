/*
 * Shows Android dialogs and snackbars for the AbstractDialogs contract, each built against the
 * activity tracked by CrossCurrentActivity. Action sheets, alerts and confirms are assembled with
 * AlertDialog.Builder, made non-cancellable and shown through ShowExt on the activity's UI thread.
 * Progress dialogs are created as ProgressDialogInternal. Toasts and snackbars use long-duration
 * Snackbars. Two nested listeners wire their action buttons: one runs a caller's action, and the
 * other opens an alert with the toast's description.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Cydara.Mobile.Mvvm;
using Cydara.Mobile.Mvvm.Android;
using Android.Views;
using com.dbeattie;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android;

namespace Cydara.Mobile.Mvvm.Dialogs
{
    public class UserDialogsImplementation : AbstractDialogs
    {
        /// <summary>
        /// Read on each use, so every dialog binds to whatever activity is current at call time.
        /// </summary>
        Activity CurrentActivity => CrossCurrentActivity.Current.Activity;

        protected override void ActionSheet(string title, ActionSheetOption[] options, ActionSheetOption destructive = null, ActionSheetOption cancel = null)
        {
            // A null options array becomes empty, giving a sheet with only the optional buttons.
            options = options ?? new ActionSheetOption[0];
            var dlg = new AlertDialog.Builder(this.CurrentActivity).SetCancelable(false).SetTitle(title);

            var titles = options.Select(x => x.Text).ToArray();
            // args.Which is the tapped row index, matching the position in both titles and
            // options; an option with a null Action does nothing.
            dlg.SetItems(titles, (s, args) => options[args.Which].Action.TryInvoke());

            // Destructive maps to the negative button and cancel to the neutral button.
            if (destructive != null)
                dlg.SetNegativeButton(destructive.Text, (s, a) => destructive.Action.TryInvoke());

            if (cancel != null)
                dlg.SetNeutralButton(cancel.Text, (s, a) => cancel.Action.TryInvoke());

            // Building happens on the calling thread; only creating and showing the dialog are
            // marshalled to the UI thread.
            this.CurrentActivity.RunOnUiThread(() => dlg.ShowExt());
        }


        public override void Alert(string message, string title, string okText, Action onOk = null)
        {
            var builder = new AlertDialog.Builder(this.CurrentActivity)
                .SetCancelable(false)
                .SetMessage(message)
                .SetTitle(title)
                .SetPositiveButton(okText, (o, e) => onOk.TryInvoke());

            this.CurrentActivity.RunOnUiThread(() => builder.ShowExt());
        }


        public override void Confirm(string message, string title, Action<bool> onConfirm, string okText = "Ok", string cancelText = "Cancel")
        {
            // Null button texts fall back to DefaultOkText and DefaultCancelText; onConfirm
            // receives true for the positive button and false for the negative.
            var confirm = new AlertDialog.Builder(this.CurrentActivity).SetCancelable(false)
                .SetMessage(message)
                .SetTitle(title)
                .SetPositiveButton(okText ?? DefaultOkText, (s, a) => onConfirm(true))
                .SetNegativeButton(cancelText ?? DefaultCancelText, (s, a) => onConfirm(false));

            this.CurrentActivity.RunOnUiThread(() => confirm.ShowExt());
        }


        protected override IProgressDialog CreateDialogInstance()
            => new ProgressDialogInternal(CurrentActivity);


        protected override void Toast(ToastEvent @event, string title, string description, Xamarin.Forms.Color backgroundColor, Xamarin.Forms.Color textColor)
        {
            var snackbar = Snackbar
                .With(CurrentActivity)
                .Text(title)
                .Color(backgroundColor.ToAndroid())
                .TextColor(textColor.ToAndroid())
                .Duration(SnackbarDuration.Long);

            // MORE appears only when the description adds something. With title "Saved" and
            // description "Saved", or an empty description, just the title shows. With description
            // "Saved to cloud", tapping MORE opens an alert with it.
            if (title != description && !string.IsNullOrEmpty(description))
                snackbar
                    .ActionLabel("MORE")
                    .ActionColor(textColor.ToAndroid())
                    .ActionListener(new ToastSnackbarActionListener(this, title, description));

            SnackbarManager.Show(snackbar);
        }


        public override void SnackBar(string title, string actionText, Xamarin.Forms.Color backgroundColor, Xamarin.Forms.Color textColor, Xamarin.Forms.Color actionTextColor, Action onAction)
        {
            var snackbar = Snackbar.With(this.CurrentActivity)
                .Text(title)
                .Color(backgroundColor.ToAndroid())
                .TextColor(textColor.ToAndroid())
                .Duration(SnackbarDuration.Long);

            // Without a callback no action button is added, so actionText and actionTextColor go
            // unused.
            if (onAction != null)
                snackbar
                    .ActionLabel(actionText)
                    .ActionColor(actionTextColor.ToAndroid())
                    .ActionListener(new RegularSnackbarActionListener(onAction));

            SnackbarManager.Show(snackbar);
        }

        private class RegularSnackbarActionListener : IActionClickListener
        {
            private Action onActionClicked;

            public RegularSnackbarActionListener(Action onActionClicked)
            {
                this.onActionClicked = onActionClicked;
            }

            public void OnActionClicked(Snackbar snackbar)
            {
                onActionClicked.TryInvoke();
            }

        }

        private class ToastSnackbarActionListener : IActionClickListener
        {
            private string title;
            private string description;
            private UserDialogsImplementation dialogs;

            public ToastSnackbarActionListener(UserDialogsImplementation dialogs, string title, string description)
            {
                this.title = title;
                this.description = description;
                this.dialogs = dialogs;
            }

            public void OnActionClicked(Snackbar snackbar)
            {
                // Reuses this instance's Alert, so the description shows in a dialog titled with
                // the toast title and closed only by its OK button.
                dialogs.Alert(description, title, DefaultOkText, null);
            }
        }
    }
}
