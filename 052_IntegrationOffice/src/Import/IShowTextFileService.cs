/*
 * Shows a given block of text.
 */
namespace Integration.Office.Import
{
    public interface IShowTextFileService
    {
        void ShowText(string text);
    }
}
