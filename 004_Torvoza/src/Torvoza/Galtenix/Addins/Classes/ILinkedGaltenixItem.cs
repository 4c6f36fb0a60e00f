/*
 * Exposes the linked item; covariant and limited to reference types.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface ILinkedGaltenixItem<out TDbItem>
        where TDbItem : class
    {
        TDbItem GaltenixItem { get; }
    }
}
