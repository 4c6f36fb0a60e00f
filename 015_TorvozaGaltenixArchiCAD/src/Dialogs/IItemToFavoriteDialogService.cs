/*
 * Declares a service that shows the item-to-favorite dialog and returns a bool.
 */
namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    public interface IItemToFavoriteDialogService
    {
        bool ShowItemToFavoriteDialog();
    }
}
