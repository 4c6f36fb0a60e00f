using Desktop.Common.Images.ViewModels;

namespace Desktop.Articles.ProductDialog
{
    /// <summary>
    /// Makes the product dialog's images and documents tabs on the dialog's own scope.
    /// </summary>
    public interface IProductDialogTabFactory
    {
        ImageTabViewModel CreateImagesTab();
        DocumentTabViewModel CreateDocumentTab();
    }
}
