/*
 * Lets a view save, clear and later restore its selection.
 */
namespace Frontend.Controls.WPF.NavigationPane
{
    public interface ISupportPreservedSelection
    {
        void PreserveSelection();

        void ClearSelection();
        void RestoreSelection();
    }
}
