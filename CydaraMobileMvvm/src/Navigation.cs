/*
 * Exposes one process-wide INavigation, an Implementation created on first access to Instance;
 * Lazy's default mode makes that creation thread-safe.
 */
using Cydara.Mobile.Mvvm.Dialogs;
using System;
using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm
{
    public static class Navigation
    {
        public static INavigation Instance
        {
            get
            {
                return instance.Value;
            }
        }

        static readonly Lazy<INavigation> instance = new Lazy<INavigation>(
            () => new Implementation());
    }
}
