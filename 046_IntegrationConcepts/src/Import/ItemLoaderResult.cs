/*
 * Result of ItemLoader.GetItem: an item with status ItemFound, or a status such as ItemNotFound or
 * DuplicateItemFound with no item.
 */
using Infrastructure.ORM;

namespace Integration.Concepts.Import
{
	sealed class ItemLoaderResult<TItem> where TItem : DbParametricItem, new()
	{
		public ItemLoaderResult(ItemLoaderResultStatus status)
		{
			this.Status = status;
		}
		public ItemLoaderResult(TItem loadedItem)
		{
			this.Status = ItemLoaderResultStatus.ItemFound;
			this.LoadedItem = loadedItem;
		}
		public TItem LoadedItem { get; }
		public ItemLoaderResultStatus Status { get; }
	}
}
