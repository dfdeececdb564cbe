/*
 * Drives Xamarin.Forms navigation in terms of page models: each model type is mapped to one page
 * type found by attribute scan, and pages are created, bound and wired to a model at push time.
 * Every page is built by CreatePageForViewModel, which resolves nothing itself but binds the page,
 * points the model's Navigation at this frame, registers the page, calls Init and links the model
 * to the one being left. Pushes go to the topmost NavigationPage found by walking the last modal
 * and then RootPage. Pops unregister the page and hand return values to the previous model through
 * ReverseInit. RootPage, set by Init or CreateNewContainer, must exist before most members work,
 * and the type map is static and shared by all frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Cydara.Mobile.ViewModels;
using Xamarin.Forms;
using Cydara.Mobile.IOC;

namespace Cydara.Mobile.Mvvm
{
    internal class NavigationFrame : IViewModelNavigationInternal
    {
        /// <summary>
        /// Attached bool with a default of false, set by PushModalAsync on the page it pushes so
        /// the page itself records that it sits on the modal stack.
        /// </summary>
        public static readonly BindableProperty IsPresentedModallyProperty = BindableProperty.CreateAttached
            ("IsPresentedModally", typeof(bool), typeof(Page), false, BindingMode.OneWay);

        public static void SetIsPresentedModally(Page view, bool isModal)
        {
            view.SetValue(IsPresentedModallyProperty, isModal);
        }

        public static bool GetIsPresentedModally(Page view)
        {
            // Unboxes without a check; a page on which the property was never set returns the
            // default, false.
            return (bool)view.GetValue(IsPresentedModallyProperty);
        }

#pragma warning disable SA1401 // FieldsMustBePrivate
        /// <summary>
        /// Shared by every NavigationFrame instance: keys are page-model types, values the page
        /// type CreatePageForViewModel instantiates. Lookup is by exact type, so a subclass of a
        /// registered model has no entry of its own.
        /// </summary>
        private static readonly Dictionary<Type, Type> ViewModelTypeToPageType = new Dictionary<Type, Type>();
#pragma warning restore SA1401 // FieldsMustBePrivate

        /// <summary>
        /// Runs the scan once, before the first use of the type; an exception thrown by
        /// RegisterDependencies here surfaces as a TypeInitializationException and leaves the whole
        /// type unusable.
        /// </summary>
        static NavigationFrame()
        {
            RegisterDependencies();
        }

        /// <summary>
        /// Leaves RootPage null, so Init or CreateNewContainer must run before members that read
        /// RootPage.Navigation.
        /// </summary>
        public NavigationFrame()
        {
        }

        public CydaraBasePageModel CurrentPageModel
        {
            get
            {
                // GetTopMostNavigationPage returns a NavigationPage, whose visible page gives the
                // model, unless a bare tabbed or master-detail modal holds none; then it is the model.
                var top = GetTopMostNavigationPage();

                object value = null;
                if (top is Xamarin.Forms.NavigationPage)
                {
                    value = (top as NavigationPage).CurrentPage.BindingContext;
                }
                else if (top is TabbedPage)
                {
                    value = top.BindingContext;
                }
                else if (top is MasterDetailPage)
                {
                    value = top.BindingContext;
                }

                // Before Init the top is null and every branch is skipped, so this yields null; a
                // binding context of another type also yields null.
                return value as CydaraBasePageModel;
            }
        }

        public IEnumerable<CydaraBasePageModel> NavigationStack
        {
            get
            {
                // Every page on the root stack must be bound to a CydaraBasePageModel, or the
                // cast throws.
                return RootPage.Navigation.NavigationStack.Select(p => (CydaraBasePageModel)p.BindingContext);
            }
        }

        public IEnumerable<CydaraBasePageModel> ModalStack
        {
            get
            {
                // Unlike NavigationStack this uses an as-cast, so a modal bound to some other type
                // gives a null entry instead of throwing; a wrapped modal reports the model of its
                // visible inner page.
                return RootPage.Navigation.ModalStack.Select(
                    p =>
                    {
                        object value = null;
                        if (p is Xamarin.Forms.NavigationPage)
                        {
                            value = (p as NavigationPage).CurrentPage.BindingContext;
                        }
                        else
                        {
                            value = p.BindingContext;
                        }

                        return value as CydaraBasePageModel;
                    });
            }
        }

        public CydaraBasePageModel RootViewModel
        {
            // First throws on an empty root stack, and reading RootPage.Navigation needs Init to
            // have run.
            get { return this.NavigationStack.First(); }
        }

        /// <summary>
        /// Either a NavigationPage wrapping the root model's page or, for a tapped model, its
        /// TabbedPage or MasterDetailPage itself.
        /// </summary>
        private Page RootPage { get; set; }

        Page IViewModelNavigationInternal.ContainerPage
        {
            get
            {
                return RootPage;
            }
        }

        public static void RegisterDependencies()
        {
            // Only assemblies already loaded at call time are scanned; types from assemblies
            // loaded later are never registered.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var types = assemblies.SelectMany(a => a.DefinedTypes);
            // Pairs each type with its RegisterViewModelAttribute and keeps only types carrying
            // one; ToList materializes the list before the map is written.
            var typesWithRegisterAttribute = types.Select(t => new Tuple<TypeInfo, RegisterViewModelAttribute>(t, t.GetCustomAttribute<RegisterViewModelAttribute>()))
                                                 .Where(p => p.Item2 != null).ToList();

#pragma warning disable SA1008 // OpeningParenthesisMustBeSpacedCorrectly
            foreach (var register in typesWithRegisterAttribute)
            {
                // A non-Page type is rejected here because CreatePageForViewModel casts each
                // created instance to Page.
                if (!typeof(Page).GetTypeInfo().IsAssignableFrom(register.Item1))
                {
                    var message = $"RegisterViewModelAttribute applied to a class ({register.Item1.FullName}) that is not a Page";
                    throw new InvalidOperationException(message);
                }

                // One page type per model type: a second registration throws rather than replacing
                // the first. Since the map is never cleared, calling this again after the static
                // constructor throws for any model already registered.
                if (ViewModelTypeToPageType.ContainsKey(register.Item2.ViewModelType))
                {
                    var message = $"Multiple Page types (new = {register.Item1.FullName}, previous = {ViewModelTypeToPageType[register.Item2.ViewModelType].FullName}) registered for the same view model type ({register.Item2.ViewModelType.FullName})";

                    throw new InvalidOperationException(message);
                }

                ViewModelTypeToPageType[register.Item2.ViewModelType] = register.Item1.AsType();
            }
#pragma warning restore SA1008 // OpeningParenthesisMustBeSpacedCorrectly
        }

        /// <summary>
        /// The new frame builds the page, so the root model's Navigation points at the new frame;
        /// its RootPage is still null during creation, so that model's PreviousPageModel ends up
        /// null.
        /// </summary>
        public IViewModelNavigation CreateNewContainer(CydaraBasePageModel rootPageModel)
        {
            var frame = new NavigationFrame();

            var navPage = frame.NavigationPageForViewModel(rootPageModel);
            frame.RootPage = navPage;

            return frame;
        }

        public Page Init<T>()
            where T : CydaraBasePageModel
        {
            // On a fresh frame RootPage is still null while the page is built, so the root model's
            // PreviousPageModel is null; the model type must be registered in the container.
            var vm = CydaraIOC.Container.Resolve<T>();

            this.RootPage = this.NavigationPageForViewModel(vm);

            return this.RootPage;
        }

        public Page Init<T>(T instance)
            where T : CydaraBasePageModel
        {
            // Same as the generic overload but uses the given instance instead of resolving one.
            this.RootPage = this.NavigationPageForViewModel(instance);

            return this.RootPage;
        }

        /// <summary>
        /// Chooses the pop by the model's IsPresentedModally flag, which only PushModalAsync sets;
        /// pages pushed with PushAsModalAsync set IsPresentedAsModal instead and are popped from a
        /// navigation stack.
        /// </summary>
        public async Task<CydaraBasePageModel> PopTopAsync(Dictionary<string, object> returnValues = null)
        {
            CydaraBasePageModel result;
            // A caller-supplied dictionary is modified in place, and Add throws if it already
            // holds the request-code key.
            returnValues = returnValues ?? new Dictionary<string, object>();

            var currentPageModel = this.CurrentPageModel;
            if (currentPageModel.RequestCode != null)
            {
                // Added before popping so the previous model's ReverseInit receives the request
                // code alongside the caller's values.
                returnValues.Add("Cydara.Mobile.ViewModels.PageModel.ResultRequestCode", currentPageModel.RequestCode);
            }

            if (currentPageModel.IsPresentedModally)
            {
                result = await this.PopModalAsync(returnValues);
            }
            else
            {
                result = await this.PopAsync(returnValues);
            }

            return result;
        }

        public async Task<CydaraBasePageModel> PopAsync(Dictionary<string, object> returnValues = null)
        {
            return await PopAsync(true, returnValues);
        }

        public async Task<CydaraBasePageModel> PopAsync(bool isAnimated, Dictionary<string, object> returnValues = null)
        {
            // Captured before popping, since afterwards CurrentPageModel would name the page
            // underneath.
            var currentPageModel = this.CurrentPageModel;
            var modalStack = RootPage.Navigation.ModalStack;

            Page poppedPage = null;
            // When the top modal is or holds a NavigationPage (its selected tab or detail page),
            // popping happens inside that modal, so the modal stays open and only its inner page
            // is removed.
            var lastModal = modalStack.Count > 0 ? this.GetTopMostNavigationPage() as NavigationPage : null;
            if (lastModal != null)
            {
                poppedPage = await lastModal.PopAsync(isAnimated);
            }
            else
            {
                poppedPage = await RootPage.Navigation.PopAsync(isAnimated);
            }

            // When nothing was popped, unregistering and ReverseInit are skipped, but the captured
            // model is still returned.
            if (poppedPage != null)
            {
                this.DeconstructViewModelForPage(poppedPage, currentPageModel);
                if (currentPageModel?.PreviousPageModel != null)
                {
                    // Passing the popped model's type lets the previous model tell which page has
                    // returned to it.
                    currentPageModel.PreviousPageModel.ReverseInit(currentPageModel.GetType(), returnValues ?? new Dictionary<string, object>());
                }
            }

            return currentPageModel;
        }

        public async Task<CydaraBasePageModel> PopModalAsync(Dictionary<string, object> returnValues = null)
        {
            return await this.PopModalAsync(true, returnValues);
        }

        public async Task<CydaraBasePageModel> PopModalAsync(bool isAnimated, Dictionary<string, object> returnValues = null)
        {
            var currentPageModel = this.CurrentPageModel;

            // Always pops the root's modal stack, closing the whole modal even when the current
            // model sits deep inside the modal's own NavigationPage.
            var result = await this.RootPage.Navigation.PopModalAsync(isAnimated);
            this.DeconstructViewModelForPage(result, currentPageModel);

            if (currentPageModel.PreviousPageModel != null)
            {
                currentPageModel.PreviousPageModel.ReverseInit(currentPageModel.GetType(), returnValues ?? new Dictionary<string, object>());
            }

            return currentPageModel;
        }

        public async Task PopToRootAsync()
        {
           await PopToRootAsync(true);
        }

        /// <summary>
        /// Pops only the root container's stack (root NavigationPage, selected tab or detail page);
        /// open modals stay on screen. Removed pages are not unregistered and no ReverseInit is
        /// called.
        /// </summary>
        public async Task PopToRootAsync(bool isAnimated)
        {
            Page navPage = null;
            if (RootPage is NavigationPage)
            {
                navPage = RootPage;
            }
            else if (RootPage is TabbedPage)
            {
                var tabbed = RootPage as TabbedPage;
                navPage = tabbed.CurrentPage as NavigationPage;
            }
            else if (RootPage is MasterDetailPage)
            {
                var masterDetail = RootPage as MasterDetailPage;
                navPage = masterDetail.Detail as NavigationPage;
            }

            if (navPage != null)
            {
                await navPage.Navigation.PopToRootAsync(isAnimated);
            }
            else
            {
                throw new NotSupportedException("Can not find a root level NavigationPage.");
            }

            return;
        }

        public Task PushForPlatformAsync<T>(PushType onAll, Dictionary<string, object> arguments)
                                    where T : CydaraBasePageModel
        {
            return PushForPlatformAsync<T>(onAll, onAll, arguments);
        }

        public Task PushForPlatformAsync<T>(PushType oniOS, PushType onAndroid, Dictionary<string, object> arguments)
                            where T : CydaraBasePageModel
        {
            // Any platform other than iOS or Android falls back to a plain Push whatever was
            // passed; for example, Modal on iOS and Push on Android gives PushModalAsync on iOS
            // and PushAsync on Android.
            var pushType = Device.OS == TargetPlatform.iOS ? oniOS :
                           Device.OS == TargetPlatform.Android ? onAndroid : PushType.Push;

            if (pushType == PushType.PushAsModal)
            {
                return PushAsModalAsync<T>(arguments);
            }
            else if (pushType == PushType.Modal)
            {
                return PushModalAsync<T>(arguments);
            }

            return PushAsync<T>(arguments);
        }

        public Task PopForPlatformAsync(PushType onAll, bool isAnimated = true, Dictionary<string, object> returnValues = null)
        {
            return PopForPlatformAsync(onAll, onAll, isAnimated, returnValues);
        }

        public Task PopForPlatformAsync(PushType oniOS, PushType onAndroid, bool isAnimated = true, Dictionary<string, object> returnValues = null)
        {
            var pushType = Device.OS == TargetPlatform.iOS ? oniOS :
                           Device.OS == TargetPlatform.Android ? onAndroid : PushType.Push;

            // PushAsModal and Push both pushed onto a navigation stack, so both are undone by
            // PopAsync; only Modal was pushed onto the modal stack.
            if (pushType == PushType.PushAsModal || pushType == PushType.Push)
            {
                return PopAsync(isAnimated, returnValues);
            }
            else if (pushType == PushType.Modal)
            {
                return PopModalAsync(isAnimated, returnValues);
            }

            // Reached only for a PushType value other than the three handled above.
            throw new NotImplementedException();
        }

        public Task PushAsync<T>(Dictionary<string, object> arguments)
            where T : CydaraBasePageModel
        {
            return this.PushAsync<T>(asModal: false, arguments: arguments);
        }

        public Task PushAsModalAsync<T>(Dictionary<string, object> pageModelArgs)
            where T : CydaraBasePageModel
        {
            return this.PushAsync<T>(asModal: true, arguments: pageModelArgs);
        }

        public Task PushModalAsync<T>(Dictionary<string, object> pageModelArgs)
            where T : CydaraBasePageModel
        {
            var viewModel = this.ResolvePageModel<T>();
            // Set before the page is created, so the model's Init already sees the flag;
            // PopTopAsync relies on this model flag rather than the page's attached property.
            viewModel.IsPresentedModally = true;

            Page page = null;
            // A tapped model's page is already a TabbedPage or MasterDetailPage and is pushed
            // bare; any other is wrapped in a NavigationPage so later pushes from within the modal
            // land inside it.
            if (viewModel is ICydaraTappedPageModel)
            {
                page = this.CreatePageForViewModel(viewModel, pageModelArgs);
            }
            else
            {
                // The arguments pass through as given, null included, unlike PushAsync which
                // substitutes an empty dictionary.
                page = this.NavigationPageForViewModel(viewModel, pageModelArgs);
            }

            SetIsPresentedModally(page, true);

            return RootPage.Navigation.PushModalAsync(page);
        }

        public void InsertBefore<T>(CydaraBasePageModel before, Dictionary<string, object> arguments)
            where T : CydaraBasePageModel
        {
            var viewModel = this.ResolvePageModel<T>();

            // The anchor page is found by model equality on the root stack, else on the topmost
            // one, and the new page must be registered for its model type.
            var navigation = this.RootPage.Navigation.NavigationStack.Any(n => n.BindingContext.Equals(before))
                ? this.RootPage.Navigation : this.GetTopMostNavigationPage().Navigation;
            var beforePage = navigation.NavigationStack.FirstOrDefault(n =>
                            n.BindingContext.Equals(before));

            // Creating the page sets the new model's PreviousPageModel to the current top model,
            // not to the model of the page it is inserted before.
            var page = CreatePageForViewModel(viewModel, arguments);
            navigation.InsertPageBefore(page, beforePage);
        }

        public void Remove<T>(T viewModel)
            where T : CydaraBasePageModel
        {
            // The page is found by the model it is bound to, on the root stack, else on the
            // topmost one, then unregistered from that model before being removed from the stack.
            var navigation = this.RootPage.Navigation.NavigationStack.Any(n => n.BindingContext.Equals(viewModel))
                ? this.RootPage.Navigation : this.GetTopMostNavigationPage().Navigation;
            var page = navigation.NavigationStack.FirstOrDefault(n =>
                n.BindingContext.Equals(viewModel));

            // Only unregisters the page; no ReverseInit is sent to any other model.
            DeconstructViewModelForPage(page, viewModel);
            navigation.RemovePage(page);
        }

        private Task PushAsync<T>(bool asModal, Dictionary<string, object> arguments)
            where T : CydaraBasePageModel
        {
            var viewModel = this.ResolvePageModel<T>();
            // Sets IsPresentedAsModal, not IsPresentedModally, so PopTopAsync treats this page as
            // an ordinary stack page.
            viewModel.IsPresentedAsModal = asModal;

            // The target may be a NavigationPage inside a modal rather than the root's stack.
            var page = GetTopMostNavigationPage();
            // The page is built before the push starts, so the model's Init runs and
            // PreviousPageModel is taken while the old page is still current.
            return page.Navigation.PushAsync(CreatePageForViewModel(viewModel, arguments ?? new Dictionary<string, object>()));
        }

        private Page CreatePageForViewModel(CydaraBasePageModel viewModel, Dictionary<string, object> pageModelArguments)
        {
            try
            {
                Type pageType = null;
                // Fails for any model type without a RegisterViewModelAttribute page, including
                // subclasses of registered types.
                if (!ViewModelTypeToPageType.TryGetValue(viewModel.GetType(), out pageType))
                {
                    throw new System.ArgumentException("Trying to create a Page for an unrecognized view model type. Did you forget to use the RegisterViewModel attribute?");
                }

                // The registered page type needs a public parameterless constructor.
                Page page = (Page)Activator.CreateInstance(pageType);
                page.BindingContext = viewModel;

                // The model's Navigation is set before RegisterPage and Init, so both can already
                // navigate through this frame.
                SetFrameReference(viewModel, this);
                viewModel.RegisterPage(page);
                viewModel.Init(pageModelArguments);
                // Assigned after Init, so Init cannot read it yet; the new page is not on any
                // stack here, so CurrentPageModel still names the page being left.
                viewModel.PreviousPageModel = this.CurrentPageModel;

                return page;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void DeconstructViewModelForPage(Page page, CydaraBasePageModel viewModel)
        {
            viewModel.UnRegisterPage(page);
        }

        private void SetFrameReference(CydaraBasePageModel viewModel, IViewModelNavigation frame)
        {
            // A null model is ignored here, though later steps in CreatePageForViewModel
            // dereference it.
            if (viewModel == null)
            {
                return;
            }

            viewModel.Navigation = frame;
        }

        private Page NavigationPageForViewModel(CydaraBasePageModel viewModel, Dictionary<string, object> pageModelArgs = null)
        {
            var page = CreatePageForViewModel(viewModel, pageModelArgs);
            // A tapped model's page is returned unwrapped, since it must itself be a tabbed or
            // master-detail container.
            if (viewModel is ICydaraTappedPageModel)
            {
                if (page is TabbedPage)
                {
                    return page as TabbedPage;
                }
                else if (page is MasterDetailPage)
                {
                    return page as MasterDetailPage;
                }
                else
                {
                    throw new ArgumentException("This page model's bound page does not extend from TabbedPage or MasterDetailpage. A PageModel implementing ICydaraTappedPageModel must be registered to a TabbedPage or MasterDetailPage");
                }
            }

            // A custom type from Navigation.Instance.NavigationPageType gets the page as its only
            // constructor argument, so it needs a constructor taking a Page and must derive from
            // NavigationPage for the next cast.
            page = (Page)Activator.CreateInstance(Mvvm.Navigation.Instance.NavigationPageType ?? typeof(NavigationPage), page);
            (page as NavigationPage).BarTextColor = Color.White;
            return page;
        }

        private CydaraBasePageModel ResolvePageModel<T>()
            where T : CydaraBasePageModel
        {
            // Every push goes through the container, so each model type used with the generic
            // methods must be registered there.
            return CydaraIOC.Container.Resolve<T>();
        }

        /// <summary>
        /// Returns the NavigationPage that new pages are pushed onto. A modal NavigationPage, or the
        /// selected tab or detail page of a bare modal, takes precedence; a bare modal whose tab or
        /// detail page is no NavigationPage is returned itself. Otherwise the root, the selected
        /// tab or the detail page is used. Throws if none of these is a NavigationPage, and
        /// returns null only before Init.
        /// </summary>
        private Page GetTopMostNavigationPage()
        {
#pragma warning disable SA1115 // ParameterMustFollowComma
            if (RootPage == null)
            {
                return null;
            }

#pragma warning disable SA1009 // ClosingParenthesisMustBeSpacedCorrectly
            Page result = null;
            var modalStack = RootPage.Navigation.ModalStack;
            // Only the last modal is considered; earlier modals are covered by it.
            if (modalStack.Count > 0 && modalStack.Last() is NavigationPage)
            {
                result = modalStack.Last();
            }
            else if (modalStack.Count > 0 && modalStack.Last() is TabbedPage)
            {
                var tabbed = modalStack.Last() as TabbedPage;
                // A tab that is not a NavigationPage falls back to the TabbedPage itself, which
                // CurrentPageModel then reads as the model.
                result = tabbed.CurrentPage as NavigationPage ?? (Page)tabbed;
            }
            else if (modalStack.Count > 0 && modalStack.Last() is MasterDetailPage)
            {
                var masterDetail = modalStack.Last() as MasterDetailPage;
                result = masterDetail.Detail as NavigationPage ?? (Page)masterDetail;
            }
            else if (RootPage is NavigationPage)
            {
                result = RootPage;
            }
            else if (RootPage is TabbedPage)
            {
                var tabbed = RootPage as TabbedPage;
                // Unlike the modal branches, a root tab or detail page has no fallback, so a
                // non-NavigationPage here leaves result null and reaches the throw.
                result = tabbed.CurrentPage as NavigationPage;
            }
            else if (RootPage is MasterDetailPage)
            {
                var masterDetail = RootPage as MasterDetailPage;
                result = masterDetail.Detail as NavigationPage;
            }

            if (result == null)
            {
                throw new ArgumentNullException("Could not find a valid in the current page heiarchy.");
            }

            return result;
        }
    }
}
