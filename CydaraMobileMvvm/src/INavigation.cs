using System;
using Cydara.Mobile.Mvvm.Dialogs;
using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm
{
    /// <summary>
    /// What Navigation.Instance offers an app: the navigation page type, the toast colours, the
    /// current frame, the root page and new containers.
    /// </summary>
    public interface INavigation
    {
        Type NavigationPageType { get; set; }

        ToastConfig ToastConfig { get; }

        IViewModelNavigation CurrentNavigation { get; }

        Page InitRootPage<T>() where T : CydaraBasePageModel;

        Page InitRootPage<T>(T instance) where T : CydaraBasePageModel;

        Page CreateContainer(CydaraBasePageModel rootPageModel);
    }
}
