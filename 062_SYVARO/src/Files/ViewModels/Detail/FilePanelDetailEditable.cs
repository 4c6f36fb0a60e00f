/*
 * Lists the kinds of file owner and defines editable detail panels that commit their changes and
 * return a bool.
 */
namespace SYVARO.Files.ViewModels.Detail
{
    public enum FileTypes
    {
      Article, Occurrence, Product, System
    }
    public interface IFilePanelDetailEditable
    {
        bool Commit();
    }
}
