/*
 * Resolves an external item to its linked database item; GetLinkedDbItemImp implements it.
 */
namespace Torvoza.Galtenix.Addins.Classes
{
    public interface ICanGetLinkedDbItem<in TExternalItem, out TDbItem>
    {
        TDbItem GetLinkedItem(TExternalItem externalItem);
    }
}
