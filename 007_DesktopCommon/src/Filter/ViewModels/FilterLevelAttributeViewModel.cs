/*
 * Offers a list of column descriptors grouped for display and tracks the chosen one, firing
 * Changed whenever a selection is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Desktop.Common.Filter.Views;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Filter.ViewModels
{
	public class FilterLevelAttributeViewModel : ViewModelBase<FilterLevelAttributeView>
	{
		private readonly IList<IAttributeDescriptor> attributes;
		private IAttributeDescriptor selectedColumn;
		public WeakEvent Changed = new WeakEvent();

		public FilterLevelAttributeViewModel (FilterLevelAttributeView view, IEnumerable<IAttributeDescriptor> attributes)
			: base(view)
		{
			this.attributes = attributes.ToList();
			// The grouped view works on its own copy and groups entries by each descriptor's
			// GroupName property.
			GroupCollection = new ListCollectionView(this.attributes.ToList());
			GroupCollection.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
		}

		public bool IsReadOnly { get; set; }

		public ListCollectionView GroupCollection { get; private set; }

		public IAttributeDescriptor SelectedColumn
		{
			get
			{
				return selectedColumn;
			}
			set
			{
				selectedColumn = value;
				// Fires even when the same descriptor is assigned again.
				Changed.Fire();
			}
		}

		public AttributeDefinition SelectedAttribute
		{
			set
			{
				// A null attribute leaves the selection untouched. Otherwise the descriptor with
				// the same StringId is chosen, and First throws if none matches.
				if (value != null)
				{
					SelectedColumn = attributes.First(x => x.Attribute.StringId == value.StringId);
				}
			}
			get
			{
				return selectedColumn == null ? null : selectedColumn.Attribute;
			}
		}
	}
}
