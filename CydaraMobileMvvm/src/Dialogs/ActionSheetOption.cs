using System;

namespace Cydara.Mobile.Mvvm.Dialogs
{
    /// <summary>
    /// A row or button of an action sheet and the action it runs when tapped.
    /// </summary>
    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action)
        {
            this.Text = text;
            this.Action = action;
        }

        public string Text { get; }

        public Action Action { get; }
    }
}
