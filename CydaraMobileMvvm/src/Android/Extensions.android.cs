/*
 * Android helpers: build and show an alert dialog with the soft keyboard requested visible, and
 * run an optional action.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;

namespace Cydara.Mobile.Mvvm.Android
{
    public static class Extensions
    {
        public static void ShowExt(this AlertDialog.Builder builder)
        {
            var dialog = builder.Create();
            // Set before Show so it applies on first display.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();
        }

        /// <summary>
        /// Runs the action when there is one.
        /// </summary>
        public static void TryInvoke(this Action action)
        {
            action?.Invoke();
        }
    }
}
