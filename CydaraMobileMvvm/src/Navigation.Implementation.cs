/*
 * Default INavigation. Init wires a NavigationFrame and CydaraNavigationPage as page type into the
 * shared Navigation.Instance, registers the Android dialog and broadcast services in the CydaraIOC
 * container, then marks initialization done. After that, RegisterNavigationInstance throws.
 * InitRootPage creates the frame that CreateContainer and other navigation calls use.
 */
using Cydara.Mobile.IOC;
using Cydara.Mobile.Mvvm.Dialogs;        
using System;
using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm
{
    public class Implementation : INavigation
    {
        bool didCallInit;
        ToastConfig toastConfig;

        public Implementation()
        {
        }

        public Type NavigationPageType { get; set; }

        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        internal IDialogs DialogInstance { get { return CydaraIOC.Container.Resolve<IDialogs>(); } }

        public static void Init()
        {
            // RegisterNavigationInstance must run before InitInternal, since the guard it checks
            // is set there.
            var impl = Navigation.Instance as Implementation;

            impl.RegisterNavigationInstance(new NavigationFrame());
            impl.NavigationPageType = typeof(CydaraNavigationPage);

            CydaraIOC.Container.Register<IDialogs, UserDialogsImplementation>();
            CydaraIOC.Container.Register<IBroadcastManager, BroadcastManager>();

            impl.InitInternal();
        }

        public ToastConfig ToastConfig
        {
            get
            {
                // Created on first read and reused afterwards.
                return toastConfig ?? (toastConfig = new ToastConfig());
            }
        }

        public IViewModelNavigation CurrentNavigation
        {
            get;
            private set;
        }

        public Xamarin.Forms.Page InitRootPage<T>() where T : CydaraBasePageModel
        {
            // Each call replaces CurrentNavigation with a fresh frame, discarding any one
            // registered earlier.
            CurrentNavigation = new NavigationFrame();
            return CurrentNavigation.Init<T>();
        }

        public Xamarin.Forms.Page InitRootPage<T>(T instance) where T : CydaraBasePageModel
        {
            CurrentNavigation = new NavigationFrame();
            return CurrentNavigation.Init<T>(instance);
        }

        public Page CreateContainer(CydaraBasePageModel rootPageModel)
        {
            var container = CurrentNavigation.CreateNewContainer(rootPageModel);
            var internalContainer = container as IViewModelNavigationInternal;
            // Only implementations exposing IViewModelNavigationInternal can yield a page; any
            // other type throws ArgumentException.
            if (internalContainer != null)
            {
                return internalContainer.ContainerPage;
            }
            else
            {
                throw new ArgumentException("Unknown IViewModelNavigation implementation");
            }
        }

        protected void RegisterNavigationInstance<T>(T instance)
            where T : IViewModelNavigation
        {
            if (didCallInit)
                throw new InvalidOperationException("NavigationInstance must be registered before calling Init()");
            CurrentNavigation = instance;
        }

        internal void InitInternal()
        {
            didCallInit = true;
        }
    }
}
