/*
 * Contract for showing an import view model as a dialog.
 */
namespace Integration.Ifc
{
    public interface IMidafenImportViewModelWrapper
    {
        void ShowAsDialog();
    }
}
