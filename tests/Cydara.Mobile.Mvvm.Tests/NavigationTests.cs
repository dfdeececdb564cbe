using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace Cydara.Mobile.Mvvm.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// The key under which PopTopAsync adds the popped model's RequestCode to the return
        /// values; the test reads it from ReverseInit's dictionary.
        /// </summary>
        private const string RequestCodeKey = "Cydara.Mobile.ViewModels.PageModel.ResultRequestCode";

        [Fact]
        public void InitRootPage_WrapsTheRegisteredPageBoundToItsModel()
        {
            var navigation = AndroidApp.Navigation;

            // The root comes back as a CydaraNavigationPage whose CurrentPage is the page class
            // registered with RegisterViewModel for the model type, with the model as
            // BindingContext.
            var page = (CydaraNavigationPage)navigation.InitRootPage<FirstPageModel>();
            var model = Assert.IsType<FirstPageModel>(Assert.IsType<FirstPage>(page.CurrentPage).BindingContext);
            Assert.Same(navigation.CurrentNavigation, model.Navigation);
            Assert.Same(page.CurrentPage, model.CurrentPage);

            var instance = new SecondPageModel();
            // Passing an instance binds that very object instead of building a new model, and
            // CurrentNavigation then reports it as the current model.
            page = (CydaraNavigationPage)navigation.InitRootPage(instance);
            Assert.Same(instance, Assert.IsType<SecondPage>(page.CurrentPage).BindingContext);
            Assert.Same(navigation.CurrentNavigation, instance.Navigation);
            Assert.Same(instance, navigation.CurrentNavigation.CurrentPageModel);
        }

        [Fact]
        public async Task PushAsync_HandsTheArgumentsToTheNewModel()
        {
            // Start sets a new root page, so the frame begins holding only the FirstPageModel.
            var frame = AndroidApp.Start<FirstPageModel>();
            var first = frame.CurrentPageModel;
            var arguments = new Dictionary<string, object> { ["id"] = 7 };

            await frame.PushAsync<SecondPageModel>(arguments);

            var second = Assert.IsType<SecondPageModel>(frame.CurrentPageModel);
            // The same dictionary object reaches Init, and the model that pushed becomes
            // PreviousPageModel.
            Assert.Same(arguments, second.Arguments);
            Assert.Same(first, second.PreviousPageModel);
            Assert.Same(frame, second.Navigation);
            Assert.Equal(new[] { first, second }, frame.NavigationStack);
            Assert.False(second.IsPresentedAsModal);
        }

        [Fact]
        public async Task PushAsModalAsync_PushesOntoTheNavigationStack()
        {
            var frame = AndroidApp.Start<FirstPageModel>();

            // PushAsModalAsync only sets IsPresentedAsModal; the page goes on the navigation stack
            // and the modal stack stays empty.
            await frame.PushAsModalAsync<SecondPageModel>();

            var second = Assert.IsType<SecondPageModel>(frame.NavigationStack.Last());
            Assert.True(second.IsPresentedAsModal);
            Assert.False(second.IsPresentedModally);
            Assert.Empty(frame.ModalStack);
        }

        [Fact]
        public async Task PushModalAsync_PushesANavigationPageOntoTheModalStack_WherePushesLand()
        {
            var frame = AndroidApp.Start<FirstPageModel>();
            var first = frame.CurrentPageModel;

            await frame.PushModalAsync<SecondPageModel>();

            // The modal stack lists the model of the page inside the modal CydaraNavigationPage,
            // whose wrapper is that page's Parent.
            var second = Assert.IsType<SecondPageModel>(Assert.Single(frame.ModalStack));
            Assert.True(second.IsPresentedModally);
            Assert.Same(first, second.PreviousPageModel);
            Assert.Same(second, frame.CurrentPageModel);
            var modal = Assert.IsType<CydaraNavigationPage>(second.CurrentPage.Parent);
            Assert.Equal(new[] { first }, frame.NavigationStack);

            // A push while the modal is open lands inside it, and PopAsync pops inside it.
            await frame.PushAsync<ThirdPageModel>();
            // The modal's own stack now holds its root page and ThirdPage, while the frame's
            // navigation stack still holds only the first model.
            Assert.Equal(2, modal.Navigation.NavigationStack.Count);
            Assert.IsType<ThirdPageModel>(frame.CurrentPageModel);
            await frame.PopAsync();
            Assert.Same(second, Assert.Single(frame.ModalStack));
            // Popping inside the modal still calls ReverseInit on the model that pushed, the
            // modal's root.
            Assert.Equal(typeof(ThirdPageModel), ((TestPageModel)second).ReturnedFrom);

            // A bare tabbed modal is the current model, and pushes and pops land in its tab.
            await frame.PopModalAsync();
            await frame.PushModalAsync<TabsPageModel>();
            var tabs = Assert.IsType<TabsPageModel>(frame.CurrentPageModel);
            await frame.PushAsync<ThirdPageModel>();
            // TabsPage's selected tab is a NavigationPage, so the push lands there: its stack has
            // the tab's content page and ThirdPage.
            Assert.Equal(2, ((TabsPage)tabs.CurrentPage).CurrentPage.Navigation.NavigationStack.Count);
            // The first PopTopAsync pops ThirdPage inside the tab; the second finds the modally
            // presented tabbed model current and pops the modal stack.
            await frame.PopTopAsync();
            Assert.Same(tabs, frame.CurrentPageModel);
            await frame.PopTopAsync();
            Assert.Empty(frame.ModalStack);
            Assert.Equal(new[] { first }, frame.NavigationStack);
        }

        [Fact]
        public async Task PopAsyncAndPopModalAsync_HandReturnValuesToThePreviousModel()
        {
            var frame = AndroidApp.Start<FirstPageModel>();
            var first = (TestPageModel)frame.CurrentPageModel;
            await frame.PushAsync<SecondPageModel>();
            var values = new Dictionary<string, object> { ["saved"] = true };

            // PopAsync returns the popped model, which no longer has a page, and calls ReverseInit
            // on the model below with the popped type and the same dictionary.
            var popped = await frame.PopAsync(values);

            Assert.IsType<SecondPageModel>(popped);
            Assert.Null(popped.CurrentPage);
            Assert.Equal(typeof(SecondPageModel), first.ReturnedFrom);
            Assert.Same(values, first.ReturnValues);
            Assert.Same(first, Assert.Single(frame.NavigationStack));

            await frame.PushModalAsync<ThirdPageModel>();
            // PopModalAsync does the same for a modal page.
            popped = await frame.PopModalAsync(values);

            Assert.IsType<ThirdPageModel>(popped);
            Assert.Null(popped.CurrentPage);
            Assert.Equal(typeof(ThirdPageModel), first.ReturnedFrom);
            Assert.Empty(frame.ModalStack);
        }

        [Fact]
        public async Task PopTopAsync_PopsTheStackItWasPushedOnto_WithItsRequestCode()
        {
            var frame = AndroidApp.Start<FirstPageModel>();
            var first = (TestPageModel)frame.CurrentPageModel;

            // The requestCode argument makes TestPageModel set RequestCode to 5, and the modal
            // push sets IsPresentedModally, so PopTopAsync pops the modal stack and passes 5 under
            // RequestCodeKey.
            await frame.PushModalAsync<SecondPageModel>(new Dictionary<string, object> { ["requestCode"] = 5 });
            await frame.PopTopAsync();
            Assert.Empty(frame.ModalStack);
            Assert.Equal(5, first.ReturnValues[RequestCodeKey]);

            await frame.PushAsModalAsync<SecondPageModel>();
            var values = new Dictionary<string, object> { ["saved"] = true };
            // No RequestCode is set this time, so PopTopAsync pops the navigation stack, hands
            // back the caller's dictionary as the same object, and adds no key to it.
            await frame.PopTopAsync(values);
            Assert.Same(first, Assert.Single(frame.NavigationStack));
            Assert.Same(values, first.ReturnValues);
            Assert.False(values.ContainsKey(RequestCodeKey));
        }

        [Fact]
        public async Task PopToRootAsync_LeavesTheRootAlone()
        {
            var frame = AndroidApp.Start<FirstPageModel>();
            var first = frame.CurrentPageModel;
            await frame.PushAsync<SecondPageModel>();
            await frame.PushAsync<ThirdPageModel>();

            // Pops every model above the root, here Third then Second.
            await frame.PopToRootAsync();

            Assert.Same(first, Assert.Single(frame.NavigationStack));
        }

        [Fact]
        public async Task ForPlatform_UsesTheAndroidPushType_AndThePopUndoesIt()
        {
            var frame = AndroidApp.Start<FirstPageModel>();

            // Of two push types the second applies on Android: Modal puts the page on the modal
            // stack, and a pop given the same pair undoes it.
            await frame.PushForPlatformAsync<SecondPageModel>(PushType.Push, PushType.Modal, null);
            Assert.IsType<SecondPageModel>(Assert.Single(frame.ModalStack));
            await frame.PopForPlatformAsync(PushType.Push, PushType.Modal, true, null);
            Assert.Empty(frame.ModalStack);

            // The Android type here is PushAsModal, so the page goes on the navigation stack
            // marked IsPresentedAsModal.
            await frame.PushForPlatformAsync<SecondPageModel>(PushType.Modal, PushType.PushAsModal, null);
            Assert.True(frame.CurrentPageModel.IsPresentedAsModal);
            Assert.Equal(2, frame.NavigationStack.Count());
            await frame.PopForPlatformAsync(PushType.Modal, PushType.PushAsModal, true, null);
            Assert.Single(frame.NavigationStack);

            // A single push type applies to the platform as given.
            await frame.PushForPlatformAsync<SecondPageModel>(PushType.Push, null);
            Assert.False(frame.CurrentPageModel.IsPresentedAsModal);
            Assert.Equal(2, frame.NavigationStack.Count());
            await frame.PopForPlatformAsync(PushType.Push, true);
            Assert.Single(frame.NavigationStack);
            Assert.Empty(frame.ModalStack);
        }

        [Fact]
        public async Task InsertBeforeAndRemove_ChangeTheStackBelowTheCurrentPage()
        {
            var frame = AndroidApp.Start<FirstPageModel>();
            var first = frame.CurrentPageModel;
            await frame.PushAsync<SecondPageModel>();
            var second = frame.CurrentPageModel;
            var arguments = new Dictionary<string, object> { ["id"] = 3 };

            // Builds ThirdPageModel's page below second, runs Init with the arguments, and leaves
            // second as the current model.
            frame.InsertBefore<ThirdPageModel>(second, arguments);

            var third = Assert.IsType<ThirdPageModel>(frame.NavigationStack.ElementAt(1));
            Assert.Same(arguments, third.Arguments);
            Assert.Equal(new[] { first, third, second }, frame.NavigationStack);
            Assert.Same(second, frame.CurrentPageModel);

            // Remove takes the page off the stack and unbinds it from its model, so
            // third.CurrentPage becomes null.
            frame.Remove(third);

            Assert.Equal(new[] { first, second }, frame.NavigationStack);
            Assert.Null(third.CurrentPage);
        }

        [Fact]
        public async Task CreateContainer_GivesAPageWhoseModelNavigatesThroughItsOwnFrame()
        {
            var frame = AndroidApp.Start<FirstPageModel>();
            var root = new SecondPageModel();

            // The container's root model gets a frame of its own, not the CurrentNavigation frame,
            // so its pushes grow the container's stack and leave the frame's stack alone.
            var container = (NavigationPage)AndroidApp.Navigation.CreateContainer(root);

            Assert.Same(root, container.CurrentPage.BindingContext);
            Assert.NotSame(frame, root.Navigation);
            await root.Navigation.PushAsync<ThirdPageModel>();
            Assert.IsType<ThirdPageModel>(root.Navigation.CurrentPageModel);
            Assert.Equal(2, container.Navigation.NavigationStack.Count);
            Assert.Single(frame.NavigationStack);
        }

        [Fact]
        public async Task Errors_UnregisteredModel_SecondInit_TappedModelOnAPlainPage()
        {
            var frame = AndroidApp.Start<FirstPageModel>();

            // A model with no page registered through RegisterViewModel gives ArgumentException
            // from both InitRootPage and PushAsync.
            Assert.Throws<ArgumentException>(() => AndroidApp.Navigation.InitRootPage<UnregisteredPageModel>());
            await Assert.ThrowsAsync<ArgumentException>(() => frame.PushAsync<UnregisteredPageModel>());
            // AndroidApp's static constructor already ran Implementation.Init, so a second call
            // throws.
            Assert.Throws<InvalidOperationException>(() => Implementation.Init());
            // A model marked ICydaraTappedPageModel whose registered page is a plain ContentPage
            // is rejected, unlike TabsPageModel, whose page is a TabbedPage.
            Assert.Throws<ArgumentException>(() => AndroidApp.Navigation.InitRootPage<TappedPageModel>());
        }
    }
}
