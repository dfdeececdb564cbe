using System;

namespace Cydara.Mobile.ViewModels
{
    /// <summary>
    /// Put on a Page class to make it the page that the navigation frame creates for page models
    /// of ViewModelType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterViewModelAttribute : Attribute
    {
        public RegisterViewModelAttribute(Type viewModelType)
        {
            this.ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }
}
