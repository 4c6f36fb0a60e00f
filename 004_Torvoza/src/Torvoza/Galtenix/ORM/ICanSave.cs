/*
 * Declares a single Save call that returns a bool outcome.
 */
namespace Torvoza.Galtenix.ORM
{
    public interface ICanSave
    {
        bool Save();
    }
}
