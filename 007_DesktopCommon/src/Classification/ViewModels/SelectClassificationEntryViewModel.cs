/*
 * Dialog view model for picking one classification entry from the tree. The tree's selection is
 * kept, and CanOK is true only when exactly one entry is selected. OK closes the view and then
 * raises ClassificationEntrySelected with that entry, while Cancel only closes.
 */
using Desktop.Common.Classification.Views;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;

namespace Desktop.Common.Classification.ViewModels
{
	public class SelectClassificationEntryViewModel : ViewModelBase<SelectClassificationEntryView>
	{
		private readonly ISqlExecuter sqlExecuter;
		private readonly IItemCache itemCache;
		private readonly IClassificationTreeWidgetBoldManager boldManager;
		private readonly IEnumerable<ClassificationType> dataSource;
		private ClassificationTreeWidgetViewModel treeView;
		/// <summary>
		/// Starts empty, so OK is disabled until an entry is selected.
		/// </summary>
		private IList<ClassificationEntry> selection = new List<ClassificationEntry>();

		public SelectClassificationEntryViewModel(ISqlExecuter sqlExecuter, IItemCache itemCache, SelectClassificationEntryView view, IClassificationTreeWidgetBoldManager boldManager, IEnumerable<ClassificationType> dataSource = null) 
			: base(view)
		{
			View.Ok += OnOK;
			View.Cancel += OnCancel;

			this.sqlExecuter = sqlExecuter;
			this.itemCache = itemCache;
			this.boldManager = boldManager;
			this.dataSource = dataSource;
		}

		public event System.Action<ClassificationEntry> ClassificationEntrySelected;

		public TreeViewWidgetViewModel TreeView
		{
			get
			{
				if (treeView == null)
				{
					// A null dataSource makes the widget list every classification type in the
					// item cache.
					treeView = new ClassificationTreeWidgetViewModel(sqlExecuter, itemCache, boldManager, dataSource);
					treeView.SelectionChanged += OnSelectionChanged;
				}

				treeView.Reload();
				return treeView;
			}
		}

		public bool CanOK
		{
			get { return selection.Count == 1; }
		}

		private void OnSelectionChanged(IEnumerable<object> selectedItems)
		{
			// Types and other items are dropped, so selecting only a type disables OK.
			selection = selectedItems.OfType<ClassificationEntry>().ToList();
			Notify(() => CanOK);
		}

		private void OnOK()
		{
			View.Close();
			if (ClassificationEntrySelected != null)
			{
				// Uses the first entry, which CanOK limits to the only one.
				ClassificationEntrySelected(selection.First());
			}
		}

		private void OnCancel()
		{
			View.Close();
		}
	}
}
