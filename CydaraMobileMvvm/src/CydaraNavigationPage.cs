using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm
{
    /// <summary>
    /// The NavigationPage that Init sets as the navigation page type.
    /// </summary>
    public class CydaraNavigationPage : NavigationPage
    {
        public CydaraNavigationPage(Page root)
            : base(root)
        {
        }
    }
}
