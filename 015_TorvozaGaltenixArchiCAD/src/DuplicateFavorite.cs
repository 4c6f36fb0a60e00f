/*
 * Declares duplicating and deleting favorites by name, with matching native delegates that also
 * return error details through an ErrorDescription out parameter.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanDuplicateFavorite
    {
        bool DuplicateFavorite(string name, string newName);
    }

    public interface ICanDeleteFavorite
    {
        bool DeleteFavorite(string name);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool DuplicateFavoriteDelegate(string name, string newName, out ErrorDescription errDesc);

    public delegate bool DeleteFavoriteDelegate(string name, out ErrorDescription errDesc);
}
