using System;
using System.Collections.Generic;
using Android.App;
using Cydara.Mobile.Mvvm;
using Cydara.Mobile.ViewModels;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xunit;

// The library keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cydara.Mobile.Mvvm.Tests
{
    /// <summary>
    /// Does the Android app's start once, in its order, for all tests.
    /// </summary>
    internal static class AndroidApp
    {
        static AndroidApp()
        {
            var activity = new Activity();
            Forms.Init(activity);
            CrossCurrentActivity.Current.Activity = activity;
            Implementation.Init();
        }

        public static INavigation Navigation => Cydara.Mobile.Mvvm.Navigation.Instance;

        /// <summary>
        /// Begins a test with its own root page, as the app would.
        /// </summary>
        public static IViewModelNavigation Start<T>()
            where T : CydaraBasePageModel
        {
            Navigation.InitRootPage<T>();
            return Navigation.CurrentNavigation;
        }
    }

    /// <summary>
    /// Keeps what the frame hands it; a "requestCode" argument becomes its RequestCode.
    /// </summary>
    public class TestPageModel : CydaraBasePageModel
    {
        public Dictionary<string, object> Arguments { get; private set; }

        public Type ReturnedFrom { get; private set; }

        public Dictionary<string, object> ReturnValues { get; private set; }

        public override void Init(Dictionary<string, object> arguments)
        {
            this.Arguments = arguments;
            if (arguments != null && arguments.ContainsKey("requestCode"))
            {
                this.RequestCode = (int)arguments["requestCode"];
            }
        }

        public override void ReverseInit(Type returnedFrom, Dictionary<string, object> returnValues)
        {
            this.ReturnedFrom = returnedFrom;
            this.ReturnValues = returnValues;
        }
    }

    public class FirstPageModel : TestPageModel
    {
    }

    public class SecondPageModel : TestPageModel
    {
    }

    public class ThirdPageModel : TestPageModel
    {
    }

    public class UnregisteredPageModel : TestPageModel
    {
    }

    public class TappedPageModel : TestPageModel, ICydaraTappedPageModel
    {
    }

    public class TabsPageModel : TestPageModel, ICydaraTappedPageModel
    {
    }

    [RegisterViewModel(typeof(FirstPageModel))]
    public class FirstPage : ContentPage
    {
    }

    [RegisterViewModel(typeof(SecondPageModel))]
    public class SecondPage : ContentPage
    {
    }

    [RegisterViewModel(typeof(ThirdPageModel))]
    public class ThirdPage : ContentPage
    {
    }

    [RegisterViewModel(typeof(TappedPageModel))]
    public class PlainPageForTappedModel : ContentPage
    {
    }

    [RegisterViewModel(typeof(TabsPageModel))]
    public class TabsPage : TabbedPage
    {
        public TabsPage()
        {
            this.Children.Add(new NavigationPage(new ContentPage()));
        }
    }
}
