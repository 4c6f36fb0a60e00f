/*
 * Internal pairing of an item with the value it relates to.
 */
namespace Integration.Components
{
	internal class RelatedItem<TItem, TTo> : IRelatedItem<TItem, TTo>
	{
		public TTo RelatedTo { get; set; }
		public TItem Item { get; set; }
	}
}
