/*
 * Converts a TFrom into a TTo; TFrom is contravariant and TTo is covariant.
 */
namespace Torvoza.Galtenix.Addins.Repositories
{
    public interface ICanResolve<in TFrom, out TTo>
    {
        TTo Resolve(TFrom origin);
    }
}
