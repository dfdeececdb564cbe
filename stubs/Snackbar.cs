// Stand-in for the Android-only snack bar library that the library imports as com.dbeattie. The
// snack bar shown last can be read (text, colours, action label) and its action tapped.
using Android.Content;
using Android.Graphics;

namespace com.dbeattie
{
    public enum SnackbarDuration
    {
        Long
    }

    public interface IActionClickListener
    {
        void OnActionClicked(Snackbar snackbar);
    }

    public class Snackbar
    {
        private IActionClickListener listener;

        private Snackbar()
        {
        }

        public string Message { get; private set; }

        public Color BackgroundColor { get; private set; }

        public Color MessageColor { get; private set; }

        public string Label { get; private set; }

        public Color LabelColor { get; private set; }

        public static Snackbar With(Context context)
        {
            return new Snackbar();
        }

        public Snackbar Text(string text)
        {
            this.Message = text;
            return this;
        }

        public Snackbar Color(Color color)
        {
            this.BackgroundColor = color;
            return this;
        }

        public Snackbar TextColor(Color color)
        {
            this.MessageColor = color;
            return this;
        }

        public Snackbar Duration(SnackbarDuration duration)
        {
            return this;
        }

        public Snackbar ActionLabel(string label)
        {
            this.Label = label;
            return this;
        }

        public Snackbar ActionColor(Color color)
        {
            this.LabelColor = color;
            return this;
        }

        public Snackbar ActionListener(IActionClickListener listener)
        {
            this.listener = listener;
            return this;
        }

        /// <summary>
        /// The user taps the action; a snack bar with no action ignores it.
        /// </summary>
        public void TapAction()
        {
            this.listener?.OnActionClicked(this);
        }
    }

    public static class SnackbarManager
    {
        public static Snackbar Last { get; private set; }

        public static void Show(Snackbar snackbar)
        {
            Last = snackbar;
        }
    }
}
