/*
 * Keeps an ordered in-memory list of members and mirrors each add and remove to an object store,
 * so the local list and the stored aggregate change together. ObjectStore must be set before any
 * write, because Add, Remove and Clear call it before they touch the list. Load fills the list
 * from rows without telling the store. Each row becomes a cached instance or a plain value,
 * depending on the element type. Reads, searches and enumeration go straight to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Ifc.Base
{
    public class Aggregate<TInstanceType> : IList<TInstanceType>, IAggregate
    {
        /// <summary>
        /// Backing list for every read; only Load and the write methods change it.
        /// </summary>
        private readonly List<TInstanceType> members;
        
        public Aggregate()
        {
            members = new List<TInstanceType>();
        }
        
        public Aggregate(IEnumerable<TInstanceType> collection)
        {
            members = new List<TInstanceType>(collection);
            IsLoaded = true; // Its loaded since we initialize with something
        }

        public IIfcObjectStore ObjectStore { get; set; }
        
        /// <summary>
        /// Stays false for an aggregate built empty until Load runs; it is true once the aggregate
        /// is built from a collection or loaded from a table.
        /// </summary>
        public bool IsLoaded { get; private set; }

        public void Add(TInstanceType item)
        {
            // The store is called first, so if it throws, the item is not added locally.
            ObjectStore.AppendAggregateMember(this, item);
            members.Add(item);
        }

        public int Add(object value)
        {
            ObjectStore.AppendAggregateMember(this, value);
            return ((IList) members).Add(value);
        }

        public bool Contains(object value)
        {
            return ((IList) members).Contains(value);
        }

        public void Clear()
        {
            // Each current member is reported to the store as removed before the list is emptied;
            // an empty list makes no store calls.
            foreach (var m in members)
            {
                ObjectStore.RemoveAggregateMember(this, m);
            }
            members.Clear();
        }

        public int IndexOf(object value)
        {
            return ((IList) members).IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            throw new NotImplementedException("Index based write operations not implemented");
        }

        public void Remove(object value)
        {
            ObjectStore.RemoveAggregateMember(this, value);
            ((IList) members).Remove(value);
        }
   
        public bool Contains(TInstanceType item)
        {
            return members.Contains(item);
        }

        public void CopyTo(TInstanceType[] array, int arrayIndex)
        {
            members.CopyTo(array, arrayIndex);
        }

        public bool Remove(TInstanceType item)
        {
            // The store is notified even when the item is not in the list; the return value
            // reflects only the local removal.
            ObjectStore.RemoveAggregateMember(this, item);
            return members.Remove(item);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection) members).CopyTo(array, index);
        }
        
        public int Count => members.Count;

        public object SyncRoot => ((ICollection) members).SyncRoot;

        public bool IsSynchronized => ((ICollection) members).IsSynchronized;

        public bool IsReadOnly => false;

        public bool IsFixedSize => ((IList) members).IsFixedSize;

        public long InstanceId { get; set; }

        public void Load(DataRow row)
        {
            throw new NotImplementedException();
        }

        public void Load(DataTable table)
        {
            // Rows are appended after any existing members, because the list is not cleared first.
            foreach (DataRow row in table.Rows)
            {
                if (typeof(IInstance).IsAssignableFrom(typeof(TInstanceType)))
                {
                    // Instances are resolved by InstanceId and Type through the store's cache with
                    // load false. The row is passed along so that a newly created object fills its
                    // attributes from it.
                    var child = this.ObjectStore.Get(row.Field<long>("InstanceId"),
                        row.Field<string>("Type"), false, row);
                    this.members.Add((TInstanceType) child);
                }
                else if (typeof(TInstanceType) == typeof(IfcClasses.IfcLengthMeasure))
                {
                    // Length measures are read from the first column as a nullable double and
                    // wrapped, so an empty cell gives a measure holding null.
                    var myValue = row.Field<double?>(0);
                    this.members.Add((TInstanceType) (object) new IfcClasses.IfcLengthMeasure(myValue));                    
                }
                else
                {
                    var childValue = row.Field<TInstanceType>(0);
                    this.members.Add(childValue);
                }
            }

            this.IsLoaded = true;
        }

        public IEnumerator<TInstanceType> GetEnumerator()
        {
            return members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)members).GetEnumerator();
        }

        public int IndexOf(TInstanceType item)
        {
            return members.IndexOf(item);
        }

        public void Insert(int index, TInstanceType item)
        {
            throw new NotImplementedException("Index based write operations not implemented");
        }

        public void RemoveAt(int index)
        {
            // The removal goes through Remove(item), so the store is notified. With duplicate
            // members, the first equal item is removed, and it may lie before index.
            var item = members[index];
            this.Remove(item);
        }

        object IList.this[int index] { get => this[index]; set => this[index] = (TInstanceType) value; }

        public TInstanceType this[int index] {
            get => this.members[index];
            set => throw new NotImplementedException("Index based write operations not implemented");
        }
    }
}
