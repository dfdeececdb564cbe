using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm.Dialogs
{
    /// <summary>
    /// Background colours of the toasts, one for each ToastEvent.
    /// </summary>
    public class ToastConfig
    {
        public Color SuccessColor { get; set; } = Color.Green;

        public Color WarningColor { get; set; } = Color.Orange;

        public Color ErrorColor { get; set; } = Color.Red;

        public Color InfoColor { get; set; } = Color.Blue;
    }
}
