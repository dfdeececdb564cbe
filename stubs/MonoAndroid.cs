// Stand-in for Mono.Android (Android.Content, Android.App, Android.Views, Android.Graphics), which
// needs an Android device. It holds only the members that the library calls, plus what lets the
// example and the tests read the dialog shown last and tap it as a user would. There is one thread
// and no screen: a dialog that is shown is only marked as showing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Content
{
    /// <summary>
    /// Stand-in for an Android context.
    /// </summary>
    public class Context
    {
    }

    /// <summary>
    /// Which is the tapped row's index, or the tapped button's code.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            this.Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.App
{
    public class Activity : Context
    {
        /// <summary>
        /// Runs the action at once: the stand-in has one thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            action();
        }
    }

    public class Dialog : IDisposable
    {
        public Dialog(Context context)
        {
        }

        /// <summary>
        /// The dialog shown last, as a user would see it on top.
        /// </summary>
        public static Dialog Last { get; private set; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public Window Window { get; } = new Window();

        public void SetCancelable(bool flag)
        {
            this.Cancelable = flag;
        }

        public virtual void Show()
        {
            this.IsShowing = true;
            Last = this;
        }

        public virtual void Hide()
        {
            this.IsShowing = false;
        }

        public virtual void Cancel()
        {
            this.Dismiss();
        }

        public void Dismiss()
        {
            this.IsShowing = false;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The user presses Back: a cancelable dialog that shows is cancelled.
        /// </summary>
        public void PressBack()
        {
            if (this.Cancelable && this.IsShowing)
            {
                this.Cancel();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        internal const int ButtonPositive = -1;
        internal const int ButtonNegative = -2;
        internal const int ButtonNeutral = -3;

        internal readonly Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
        internal EventHandler<DialogClickEventArgs> ItemHandler;

        protected AlertDialog(Context context)
            : base(context)
        {
        }

        public string TitleText { get; internal set; }

        public string Message { get; private set; }

        public string[] Items { get; internal set; } = new string[0];

        public IEnumerable<string> ButtonTexts => this.Buttons.Values.Select(b => b.Key);

        public void SetMessage(string message)
        {
            this.Message = message;
        }

        /// <summary>
        /// Taps a row: the dialog closes and the code's handler gets the row's index.
        /// </summary>
        public void TapItem(int index)
        {
            this.Dismiss();
            this.ItemHandler(this, new DialogClickEventArgs(index));
        }

        /// <summary>
        /// Taps the button with this text: the dialog closes and the code's handler runs.
        /// </summary>
        public void TapButton(string text)
        {
            var button = this.Buttons.Single(b => b.Value.Key == text);
            this.Dismiss();
            button.Value.Value(this, new DialogClickEventArgs(button.Key));
        }

        public class Builder
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                this.dialog = new AlertDialog(context);
            }

            public Builder SetCancelable(bool flag)
            {
                this.dialog.SetCancelable(flag);
                return this;
            }

            public Builder SetTitle(string title)
            {
                this.dialog.TitleText = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.dialog.SetMessage(message);
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                this.dialog.Items = items;
                this.dialog.ItemHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return this.SetButton(ButtonPositive, text, handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return this.SetButton(ButtonNegative, text, handler);
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return this.SetButton(ButtonNeutral, text, handler);
            }

            public AlertDialog Create()
            {
                return this.dialog;
            }

            private Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.dialog.Buttons[which] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }
        }
    }

    /// <summary>
    /// Shows its message beside a spinner, or a bar when it is not indeterminate.
    /// </summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context)
            : base(context)
        {
        }

        public int Progress { get; set; }

        public bool Indeterminate { get; set; }
    }
}

namespace Android.Views
{
    public enum SoftInput
    {
        StateVisible = 4
    }

    public class Window
    {
        /// <summary>
        /// The stand-in has no soft keyboard, so the mode changes nothing.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            this.R = r;
            this.G = g;
            this.B = b;
            this.A = a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }
    }
}
