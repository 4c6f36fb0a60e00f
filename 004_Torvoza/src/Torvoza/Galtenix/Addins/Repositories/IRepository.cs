/*
 * Stores a source object and returns its read projection; Resolve turns a projection back into the
 * source type.
 */
namespace Torvoza.Galtenix.Addins.Repositories
{
    public interface IRepository<T, TRead>
    {
        TRead Store(T source);
        T Resolve(TRead projection);
    }
}
