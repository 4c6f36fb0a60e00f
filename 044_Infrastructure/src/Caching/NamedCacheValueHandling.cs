/*
 * Lets a named cache either clear a value or allow dirty reads.
 */
namespace Infrastructure.Caching
{
    public enum NamedCacheValueHandling
    {
        Clear,
        AllowDirtyRead
    }
}
