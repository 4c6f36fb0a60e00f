/*
 * Declares listing favorites, returned natively as an out IList<ACFavorite> plus error details.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanGetFavorites
    {
        IEnumerable<ACFavorite> GetFavorites();
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool GetFavoritesDelegate(out IList<ACFavorite> zoneInfo, out ErrorDescription errDesc);
}
