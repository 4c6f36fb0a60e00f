/*
 * Contract for the inner selectors of a multiple selection dialog. The base interface carries a
 * tab title and context filter updates.
 */
namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
	using System.Collections.Generic;
	using Infrastructure.Notification;
	using Infrastructure.ORM;

	public interface IInnerSelectorViewModel
	{
		string TabTitle { get; set; }
		void UpdateContextFilter(DbFilter newContextFilter);
	}

	public interface IInnerSelectorViewModel<TEntity> : IInnerSelectorViewModel where TEntity : DbParametricItem, new()
	{
		WeakEvent<IList<TEntity>> AddToList { get; set; }
		WeakEvent<IList<TEntity>> SelectionChanged { get; set; }
		/// <summary>
		/// The generic form adds weak events for adding and selecting entities, and is told about
		/// right-hand side additions and removals.
		/// </summary>
		void OnRightHandSideItemsAddedOrRemoved(IList<TEntity> itemsAddedOnRightSide, IList<TEntity> itemsRemovedFromRightSide);
	}
}
