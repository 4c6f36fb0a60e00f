/*
 * Collection contract that raises events when items are added, items are removed or the collection
 * is cleared. The add and remove delegates pass the collection together with the affected items,
 * while the clear delegate passes only the collection.
 */
using System.Collections.Generic;

namespace Infrastructure.Framework.Collections
{
	public interface IObservableCollection<T> : ICollection<T>
	{
		event ItemsAddedToCollection<T> Added;

		event ItemsRemovedFromCollection<T> Removed;

		event CollectionCleared<T> Cleared;
	}

	public delegate void ItemsAddedToCollection<T>(IObservableCollection<T> collection, IEnumerable<T> items);

	public delegate void ItemsRemovedFromCollection<T>(IObservableCollection<T> collection, IEnumerable<T> items);

	public delegate void CollectionCleared<T>(IObservableCollection<T> collection);
}
