using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Cydara.Mobile.Mvvm
{
    /// <summary>
    /// Base class of an app's page models. The navigation frame binds each model to its page, hands
    /// it the frame, and calls Init on push and ReverseInit when a page pushed from it is popped.
    /// </summary>
    public class CydaraBasePageModel
    {
        /// <summary>
        /// The frame that created this model's page, set before Init.
        /// </summary>
        public IViewModelNavigation Navigation { get; set; }

        /// <summary>
        /// The model that was current when this model's page was created; it receives the return
        /// values when this page is popped.
        /// </summary>
        public CydaraBasePageModel PreviousPageModel { get; set; }

        /// <summary>
        /// Set by PushModalAsync, so PopTopAsync pops the modal stack.
        /// </summary>
        public bool IsPresentedModally { get; set; }

        /// <summary>
        /// Set by PushAsModalAsync, whose page sits on a navigation stack.
        /// </summary>
        public bool IsPresentedAsModal { get; set; }

        /// <summary>
        /// When set, PopTopAsync passes it back to the previous model among the return values.
        /// </summary>
        public int? RequestCode { get; set; }

        /// <summary>
        /// The page this model is bound to, from RegisterPage until UnRegisterPage.
        /// </summary>
        public Page CurrentPage { get; private set; }

        /// <summary>
        /// Receives the arguments of the push that created this model's page.
        /// </summary>
        public virtual void Init(Dictionary<string, object> arguments)
        {
        }

        /// <summary>
        /// Receives the return values of a page model of type returnedFrom that was pushed from
        /// this one and has been popped.
        /// </summary>
        public virtual void ReverseInit(Type returnedFrom, Dictionary<string, object> returnValues)
        {
        }

        public void RegisterPage(Page page)
        {
            this.CurrentPage = page;
        }

        /// <summary>
        /// Drops the bound page when page is that page or the modal NavigationPage that holds it.
        /// </summary>
        public void UnRegisterPage(Page page)
        {
            if (this.CurrentPage != null && (this.CurrentPage == page || this.CurrentPage.Parent == page))
            {
                this.CurrentPage = null;
            }
        }
    }
}
