/*
 * A list offering column editing and Excel export under a title.
 */
namespace Frontend.Controls.WPF.Lists
{
    public interface IListWithBasicCommands
    {
        void EditColumns();
        void ExportToExcel(string title);
    }
}
