/*
 * Keeps items by a string id, and keeps their integer positions contiguous from minSortValue with
 * no duplicates. Each position is stored in a writable property named by a lambda. Add clamps a
 * new item's position or makes room for it by shifting others up, and Remove closes the gap by
 * shifting others down. Positions are written into the items themselves through LambdaExtensions,
 * so callers see their items change. After each Add and Remove the resulting positions are checked
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class SimpleOrderedDictionary<T> where T : class
    {
        /// <summary>
        /// Keyed by the value getIdFunc returns for each item; how duplicate ids are handled is
        /// decided in Add.
        /// </summary>
        private readonly Dictionary<string, T> internalDictionary;
        /// <summary>
        /// Used both to read and to write each item's position.
        /// </summary>
        private readonly Expression<Func<T, int>> sortByPropertyLambda;
        private readonly Func<T, string> getIdFunc;
        /// <summary>
        /// Lowest allowed position; with n items the positions run from minSortValue to
        /// minSortValue + n - 1.
        /// </summary>
        private readonly int minSortValue;

        public SimpleOrderedDictionary(
            Expression<Func<T, int>> sortByPropertyLambda,
            Func<T, string> getIdFunc,
            int minSortValue = 1)
        {
            ThrowIfNull(getIdFunc, nameof(getIdFunc));
            // These checks make sure the lambda names a writable property, since the reflection
            // helpers do nothing for other lambdas and positions would then never be updated.
            ThrowIfLambdaNotMemberExpression(sortByPropertyLambda);
            ThrowIfNotWritablePropertyExpression(sortByPropertyLambda);
            this.sortByPropertyLambda = sortByPropertyLambda;
            this.getIdFunc = getIdFunc;
            this.minSortValue = minSortValue;
            internalDictionary = new Dictionary<string, T>();
        }

        private static void ThrowIfNotWritablePropertyExpression(Expression<Func<T, int>> sortByPropertyLambda)
        {
            var memberExpression = sortByPropertyLambda.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new NotSupportedException("Only writable properties can be used in this expression");
            }
            var property = memberExpression.Member as System.Reflection.PropertyInfo;
            if (property == null)
            {
                throw new NotSupportedException("Only writable properties can be used in this expression");
            }
            if (!property.CanWrite)
            {
                throw new NotSupportedException("Only writable properties can be used in this expression");
            }
        }
        
        private static void ThrowIfLambdaNotMemberExpression(Expression<Func<T, int>> sortValuePropertyLambda)
        {
            // A lambda whose body is wrapped in a conversion, such as one returning a property of
            // another numeric type, has a Convert node here and is rejected.
            var isMemberExpression = sortValuePropertyLambda.Body.NodeType == ExpressionType.MemberAccess;
            if (!isMemberExpression)
            {
                throw new NotSupportedException("Only member expressions is supported");
            }
        }

        /// <summary>
        /// Returns the live value collection in dictionary order, not sorted, so it reflects later
        /// adds and removes.
        /// </summary>
        internal IEnumerable<T> GetReference()
        {
            return internalDictionary.Values;
        }

        internal int Count()
        {
            return internalDictionary.Count;
        }

        internal bool Any()
        {
            return internalDictionary.Any();
        }

        /// <summary>
        /// The index counts from zero in sorted order, so with minSortValue 1 index 0 is the item
        /// at position 1; an index at or past the count gives null.
        /// </summary>
        internal T GetByIndex(int index)
        {
            var list = GetSortedValues()
                .AsList();
            if (list.Count > index)
            {
                return list[index]; 
            }
            return null;
        }

        internal T GetByIdOrThrow(string id)
        {
            // An unknown id throws KeyNotFoundException.
            return internalDictionary[id];
        }

        internal T GetByIdOrDefault(string id)
        {
            if (internalDictionary.ContainsKey(id))
            {
                return GetByIdOrThrow(id);
            }
            return null;
        }

        internal void Clear()
        {
            internalDictionary.Clear();
        }

        internal IEnumerable<T> GetSortedValues()
        {
            // ToList makes a snapshot, so positions changed later do not reorder an earlier
            // result.
            return internalDictionary
                .Values
                .OrderBy(v => v.GetPropertyValue(sortByPropertyLambda))
                .ToList();
        }

        internal void AddRange(IEnumerable<T> items, NotUniqueHandling notUniqueHandling = NotUniqueHandling.Throw)
        {
            // Items are added in ascending order of their own positions. OrderBy is stable, so
            // equal positions keep their input order and the later item takes the slot, pushing
            // the earlier one up. For example, two items both at 1 added to an empty set end with
            // the second at 1 and the first at 2.
            var sortValueDicationary = items
                .Select(item => new
                {
                    SortValue = item.GetPropertyValue(sortByPropertyLambda),
                    Item = item
                });
            var sortedList = sortValueDicationary.OrderBy(i => i.SortValue);
            foreach (var keyValuePair in sortedList)
            {
                Add(keyValuePair.Item, notUniqueHandling);
            }
        }

        internal void Add(T item, NotUniqueHandling notUniqueHandling = NotUniqueHandling.Throw)
        {
            var id = getIdFunc.Invoke(item);
            // Throw mode rejects a duplicate id before anything changes; Ignore mode keeps the
            // existing item and drops the new one.
            if (notUniqueHandling == NotUniqueHandling.Throw)
            {
                ThrowIfIdIsNotUnique(id);
            }
            if (notUniqueHandling == NotUniqueHandling.Ignore)
            {
                if (internalDictionary.ContainsKey(id))
                {
                    return;
                }
            }
            // The bound is taken before the item is added, so the new item can take the slot one
            // past the current end. For example, with 3 items the new maximum is 4.
            int maxSortValue = minSortValue + internalDictionary.Count;
            int sortValue = item.GetPropertyValue(sortByPropertyLambda);
            var existingSortValueList = internalDictionary.Values
                .Select(v => v.GetPropertyValue(sortByPropertyLambda))
                .ToList();
            // A sort value beyond the new end is replaced with the new end value,
            // instead of leaving a gap.
            if (sortValue > maxSortValue)
            {
                sortValue = maxSortValue;
                item.SetPropertyValue(sortByPropertyLambda, sortValue);
            }
            else
            {
                // Taking an occupied position shifts that item and every higher one up by one; for
                // example, with items at 1, 2, 3 and a new item at 2, the old 2 and 3 become 3 and
                // 4.
                if (existingSortValueList.Contains(sortValue))
                {
                    var andAbove = internalDictionary.Values.Where(v => v.GetPropertyValue(sortByPropertyLambda) >= sortValue).ToList();
                    foreach (var itemAbove in andAbove)
                    {
                        var newSortValue = itemAbove.GetPropertyValue(sortByPropertyLambda) + 1;
                        itemAbove.SetPropertyValue(sortByPropertyLambda, newSortValue);
                    }
                }
            }
            internalDictionary.Add(id, item);
            // The query is lazy, so each check below evaluates it again against the current
            // positions.
            var sortSequence = internalDictionary.Values.Select(v => v.GetPropertyValue(sortByPropertyLambda))
                .OrderBy(v => v);
            sortSequence.ThrowIfNotSequential(nameof(sortSequence));
            sortSequence.ThrowIfNotDistinct(nameof(sortSequence));
            // maxSortValue is the bound computed before the insert; a position below minSortValue
            // passes through the steps above unchanged and throws here.
            ThrowIfSortValueOutOfRange(item, maxSortValue);
        }

        internal void Remove(string id)
        {
            // An unknown id is ignored.
            var item = GetByIdOrDefault(id);
            if (item != null)
            {
                Remove(item);
            }
        }

        internal void Remove(T item)
        {
            if (item == null)
            {
                return;
            }
            int sortValue = item.GetPropertyValue(sortByPropertyLambda);
            // Items strictly above the removed position are collected before removal and each
            // moved down by one; for example, removing 2 from 1, 2, 3, 4 turns 3 and 4 into 2 and
            // 3.
            var andAbove = internalDictionary.Values.Where(v => v.GetPropertyValue(sortByPropertyLambda) > sortValue).ToList();
            // The entry removed is the one whose id matches the given item's id.
            var id = getIdFunc.Invoke(item);
            internalDictionary.Remove(id);
            foreach (var itemAbove in andAbove)
            {
                var newSortValue = itemAbove.GetPropertyValue(sortByPropertyLambda) - 1;
                itemAbove.SetPropertyValue(sortByPropertyLambda, newSortValue);
            }
            var sortSequence = internalDictionary.Values
                    .Select(v => v.GetPropertyValue(sortByPropertyLambda))
                    .OrderBy(v => v);
            sortSequence.ThrowIfNotSequential(nameof(sortSequence));
            sortSequence.ThrowIfNotDistinct(nameof(sortSequence));
        }

        /// <summary>
        /// Valid sort values run from minSortValue up to maxSortValue, inclusive.
        /// </summary>
        private void ThrowIfSortValueOutOfRange(T item, int maxSortValue)
        {
            var sortValue = item.GetPropertyValue(sortByPropertyLambda);
            if (sortValue < minSortValue)
            {
                throw new ArgumentException($"The sort value for item {item} has value {sortValue} which is too low. The minimum is {minSortValue}");
            }
            if (sortValue > maxSortValue)
            {
                throw new ArgumentException($"The sort value for item {item} has value {sortValue} which is too high. The maximum is {maxSortValue}");
            }
        }
        
        [Conditional("DEBUG")]
        private void ThrowIfSortValueIsNotUniqueInDebug(T item)
        {
            var sortValues = internalDictionary.Values.Select(v => v.GetPropertyValue(sortByPropertyLambda));
            var sortValue = item.GetPropertyValue(sortByPropertyLambda);
            if (sortValues.Contains(sortValue))
            {
                throw new ArgumentException($"The item {item} had the sort by value {sortValue} which is already in use.");
            }
        }

        private void ThrowIfIdIsNotUnique(string id)
        {
            if (internalDictionary.ContainsKey(id))
            {
                throw new ArgumentException($"The list of {typeof(T)} already contains an element with id {id}");
            }
        }

        [Conditional("DEBUG")]
        private void ThrowIfNullInDebug(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
        }

        private static void ThrowIfNull(object @object, string name)
        {
            if (@object == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
