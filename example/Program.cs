// Does the Android app's part with the stand-ins in stubs/: starts the library, pushes a page model
// with the argument given on the command line, pops back with a value, and answers a confirm.
using System;
using System.Collections.Generic;
using Android.App;
using Cydara.Mobile.IOC;
using Cydara.Mobile.Mvvm;
using Cydara.Mobile.Mvvm.Dialogs;
using Cydara.Mobile.ViewModels;
using Plugin.CurrentActivity;
using Xamarin.Forms;

// The Android app's start: its activity, Forms.Init, the current activity, then the library.
var activity = new Activity();
Forms.Init(activity);
CrossCurrentActivity.Current.Activity = activity;
Implementation.Init();
Navigation.Instance.InitRootPage<HomePageModel>();

var home = (HomePageModel)Navigation.Instance.CurrentNavigation.CurrentPageModel;
await home.Navigation.PushAsync<GreetingPageModel>(new Dictionary<string, object> { ["name"] = args.Length > 0 ? args[0] : "world" });

var greeting = (GreetingPageModel)home.Navigation.CurrentPageModel;
Console.WriteLine($"GreetingPageModel received: {greeting.Name}");

await greeting.Navigation.PopAsync(new Dictionary<string, object> { ["greeting"] = $"Hello, {greeting.Name}!" });
Console.WriteLine($"HomePageModel got back from {home.ReturnedFrom.Name}: {home.Greeting}");

// The user taps OK on the confirm that the stand-in shows.
var answer = CydaraIOC.Container.Resolve<IDialogs>().ConfirmAsync("Keep the greeting?", "Greeting", "OK", "Cancel");
((AlertDialog)Dialog.Last).TapButton("OK");
Console.WriteLine($"Confirm answered: {await answer}");

public class HomePageModel : CydaraBasePageModel
{
    public Type ReturnedFrom { get; private set; }

    public string Greeting { get; private set; }

    public override void ReverseInit(Type returnedFrom, Dictionary<string, object> returnValues)
    {
        this.ReturnedFrom = returnedFrom;
        this.Greeting = (string)returnValues["greeting"];
    }
}

public class GreetingPageModel : CydaraBasePageModel
{
    public string Name { get; private set; }

    public override void Init(Dictionary<string, object> arguments)
    {
        this.Name = (string)arguments["name"];
    }
}

[RegisterViewModel(typeof(HomePageModel))]
public class HomePage : ContentPage
{
}

[RegisterViewModel(typeof(GreetingPageModel))]
public class GreetingPage : ContentPage
{
}
