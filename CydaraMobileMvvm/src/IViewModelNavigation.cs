/*
 * Declares the page-model navigation contract: stacks exposed as sequences of CydaraBasePageModel,
 * push and pop methods that take argument or return-value dictionaries, per-platform push choices
 * through PushType, and an internal extension that exposes a container Page.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Cydara.Mobile.Mvvm
{
    public interface IViewModelNavigation
    {
        CydaraBasePageModel CurrentPageModel { get; }
        IEnumerable<CydaraBasePageModel> ModalStack { get; }
        IEnumerable<CydaraBasePageModel> NavigationStack { get; }

        /// <summary>
        /// Takes a root page model and returns another IViewModelNavigation built around it.
        /// </summary>
        IViewModelNavigation CreateNewContainer(CydaraBasePageModel rootPageModel);

        Page Init<T>() where T : CydaraBasePageModel;

        Page Init<T>(T instance) where T : CydaraBasePageModel;

        Task<CydaraBasePageModel> PopTopAsync(Dictionary<string, object> returnValues = null);

        Task<CydaraBasePageModel> PopAsync(Dictionary<string, object> returnValues = null);

        Task<CydaraBasePageModel> PopAsync(bool isAnimated, Dictionary<string, object> returnValues = null);

        Task<CydaraBasePageModel> PopModalAsync(Dictionary<string, object> returnValues = null);

        Task<CydaraBasePageModel> PopModalAsync(bool isAnimated, Dictionary<string, object> returnValues = null);

        Task PopToRootAsync();
        Task PopToRootAsync(bool isAnimated);

        Task PushAsync<T>(Dictionary<string, object> arguments = null) where T : CydaraBasePageModel;

        Task PushAsModalAsync<T>(Dictionary<string, object> arguments = null) where T : CydaraBasePageModel;

        Task PushModalAsync<T>(Dictionary<string, object> arguments = null) where T : CydaraBasePageModel;

        Task PushForPlatformAsync<T>(PushType onAll, Dictionary<string, object> arguments = null) where T : CydaraBasePageModel;

        /// <summary>
        /// Lets iOS and Android use different PushType values; when omitted, iOS defaults to Modal
        /// and Android to Push.
        /// </summary>
        Task PushForPlatformAsync<T>(PushType oniOS = PushType.Modal, PushType onAndroid = PushType.Push, Dictionary<string, object> arguments = null) where T : CydaraBasePageModel;

        /// <summary>
        /// The pop counterparts take the same PushType choices as the push overloads, with
        /// animation on by default.
        /// </summary>
        Task PopForPlatformAsync(PushType onAll, bool isAnimated = true, Dictionary<string, object> returnValues = null);

        Task PopForPlatformAsync(PushType oniOS = PushType.Modal, PushType onAndroid = PushType.Push, bool isAnimated = true, Dictionary<string, object> returnValues = null);
        void InsertBefore<T>(CydaraBasePageModel before, Dictionary<string, object> arguments) where T : CydaraBasePageModel;
        void Remove<T>(T viewModel) where T : CydaraBasePageModel;
    }


    /// <summary>
    /// Internal-only extension that adds a ContainerPage Page and is not visible outside this
    /// assembly.
    /// </summary>
    internal interface IViewModelNavigationInternal : IViewModelNavigation
    {
        Page ContainerPage { get; }
    }

    /// <summary>
    /// Selects how a page model is shown or removed in the platform push and pop methods.
    /// </summary>
    public enum PushType
    {
        Push,
        Modal,
        PushAsModal
    }
}
