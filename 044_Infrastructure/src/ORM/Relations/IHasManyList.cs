using System.Collections.Generic;

namespace Infrastructure.ORM.Relations
{
    /// <summary>
    /// The items on the many side of a relation, read from the database when first used.
    /// </summary>
    public interface IHasManyList<TDbItem> : IList<TDbItem> where TDbItem : DbParametricItem
    {
        bool IsValueCreated { get; }

        /// <summary>Drops the loaded items, so they are read again on next use.</summary>
        void Invalidate();
    }
}
