using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Cydara.Mobile.Mvvm.Android
{
    public static class Extensions
    {
        public static void ShowExt(this AlertDialog.Builder builder)
        {
            var dialog = builder.Create();
            // Window exists only after Create, so the soft keyboard mode is set between Create and
            // Show.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();
        }

    }
}
