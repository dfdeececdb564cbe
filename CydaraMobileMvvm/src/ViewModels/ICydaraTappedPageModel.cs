namespace Cydara.Mobile.ViewModels
{
    /// <summary>
    /// Marks a page model whose page is itself a container, a TabbedPage or a MasterDetailPage, so
    /// it is not wrapped in a NavigationPage.
    /// </summary>
    public interface ICydaraTappedPageModel
    {
    }
}
