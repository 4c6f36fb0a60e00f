/*
 * Pairs a loaded item with the VersionInfo from its version row, exposing the typed item and,
 * through the interface, the same item as DbParametricItem.
 */
using Infrastructure.ORM;

namespace Domain.Services.Log
{
    public class DbParametricItemVersion<TItem> : IDbParametricItemVersion where TItem : DbParametricItem
    {
        public DbParametricItemVersion(TItem item, VersionInfo version)
        {
            Version = version;
            Item = item;
        }

        public VersionInfo Version { get; private set; }
        public TItem Item { get; private set; }
        DbParametricItem IDbParametricItemVersion.Item { get { return Item; } }
    }
}
