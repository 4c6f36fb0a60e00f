/*
 * Wraps a list of TDbItem that is loaded from the database only on first use. Every list member
 * reads the Lazy value, so any access, Count or IsReadOnly included, runs the query. Invalidate
 * drops the loaded list, and the next access loads it anew, so changes made through Add, Remove or
 * the indexer are lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Relations
{
    public class LazyDbParametricItemList<TDbItem> : IHasManyList<TDbItem> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// Kept so that Invalidate can create a fresh Lazy with the same query.
        /// </summary>
        private readonly Func<IList<TDbItem>> valueFactory;
        private Lazy<IList<TDbItem>> list;

        public LazyDbParametricItemList(DbFilter filter, ISqlExecuter executer)
        {
            // The filter and executer are captured here; the builder and the default attribute
            // list are created only when the load runs.
            this.valueFactory = () =>
            {
                DbItemBuilder<TDbItem> dbItemBuilder = DbItemBuilder<TDbItem>.CreateInternal(
                    DbItemMapperManager.GetInstance<TDbItem>(), executer);
                IList<DbAttributeDefinition> defaultAttributeDefinitions = dbItemBuilder.GetDefaultAttributeDefinitions();
                return dbItemBuilder.GetItems(defaultAttributeDefinitions, filter);
            };

            // The default Lazy mode is thread-safe, so concurrent first reads run the query once.
            this.list = new Lazy<IList<TDbItem>>(this.valueFactory);
        }

        /// <summary>
        /// Tells whether the items have been loaded without triggering the load.
        /// </summary>
        public bool IsValueCreated
        {
            get { return this.list.IsValueCreated; }
        }

        public IEnumerator<TDbItem> GetEnumerator()
        {
            return this.list.Value.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Add(TDbItem item)
        {
            this.list.Value.Add(item);
        }

        public void Clear()
        {
            this.list.Value.Clear();
        }

        public bool Contains(TDbItem item)
        {
            return this.list.Value.Contains(item);
        }

        public void CopyTo(TDbItem[] array, int arrayIndex)
        {
            this.list.Value.CopyTo(array, arrayIndex);
        }

        public bool Remove(TDbItem item)
        {
            return this.list.Value.Remove(item);
        }

        public int Count
        {
            get { return this.list.Value.Count; }
        }

        public bool IsReadOnly
        {
            get { return this.list.Value.IsReadOnly; }
        }

        public int IndexOf(TDbItem item)
        {
            return this.list.Value.IndexOf(item);
        }

        public void Insert(int index, TDbItem item)
        {
            this.list.Value.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.list.Value.RemoveAt(index);
        }

        public TDbItem this[int index]
        {
            get
            {
                return this.list.Value[index];
            }
            set
            {
                this.list.Value[index] = value;
            }
        }

        /// <summary>
        /// An enumerator taken before this call keeps iterating the old list.
        /// </summary>
        public void Invalidate()
        {
            this.list = new Lazy<IList<TDbItem>>(this.valueFactory);
        }
    }
}
