/*
 * Pairs a loaded row with its version metadata; the explicit interface property exposes the typed
 * item as a plain DbParametricItem for code that does not know TItem.
 */
using Infrastructure.ORM;
using System;

namespace Domain.Services.Logs
{
    internal class DbParametricItemVersion<TItem> : IDbParametricItemVersion where TItem : DbParametricItem
    {
        public DbParametricItemVersion(TItem item, VersionInfo version)
        {
            Version = version;
            Item = item;
        }

        public VersionInfo Version { get; private set; }

        public TItem Item { get; private set; }

        DbParametricItem IDbParametricItemVersion.Item
        {
            get { return Item; }
        }
    }
}
