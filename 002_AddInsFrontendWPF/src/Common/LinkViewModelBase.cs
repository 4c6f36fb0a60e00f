/*
 * Holds the shared bindable state for a linking dialog: command slots, a tree of levels, a text
 * filter, progress text and the item list for the selected level. Derived classes assign the
 * commands and collections, supply the list refresh and fill in the abstract members. This base
 * class only raises the change notifications. Selecting a level triggers the subclass refresh and
 * re-checks whether the link and new commands can run.
 */
using System.Collections.Generic;
using AddIns.Frontend.WPF.Panel;
using Integration.Concepts;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Frontend.Controls.WPF.TreeView;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.WPF;
using Domain;
using Ninject;

namespace AddIns.Frontend.WPF.Common
{
	public abstract class LinkViewModelBase : ViewModelBase
	{
		private string dbItemsFilter;
		private TreeViewItemViewModel selectedLevel;
		private string progressText;

		public string DialogTitle { get; protected set; }
		public DelegateCommand LinkCommand { get; protected set; }
		public DelegateCommand UnlinkCommand { get; protected set; }
		public DelegateCommand SelectAttributeConfigurationCommand { get; protected set; }
		public DelegateCommand NewCommand { get; protected set; }
		public DelegateCommand ViewModelCloseCommand { get; protected set; }
		public DelegateCommand WindowCloseCommand { get; protected set; }

		public string CurrentLinkInformation { get; protected set; }

		#region Selection level

		public IList<TreeViewItemViewModel> Levels { get; protected set; }

		public TreeViewItemViewModel SelectedLevel
		{
			get { return selectedLevel; }
			// Assigning the same level again returns early, so it causes no refresh. The refresh
			// runs after the field is stored, so it can read the new level. A null level skips the
			// IsSelected update but still refreshes. LinkCommand and NewCommand must already be
			// assigned, or this setter throws.
			set
			{
				if (selectedLevel == value)
					return;

				selectedLevel = value;
				if (selectedLevel != null)
					selectedLevel.IsSelected = true;
				RefreshDbItemList();
				OnPropertyChanged(nameof(SelectedLevel));
				LinkCommand.RaiseCanExecuteChanged();
				NewCommand.RaiseCanExecuteChanged();
			}
		}

		#endregion

		#region DbItem list refresh

		/// <summary>
		/// Gets or sets the RefreshDbItemsCommand.
		/// </summary>
		public DelegateCommand RefreshDbItemsCommand { get; set; }

		public IAttributeDescriptor SelectedDbItemsFilterAttribute { get; set; }

		public string DbItemsFilter
		{
			get { return dbItemsFilter; }
			// This setter only stores the value and notifies. It does not refresh the list itself.
			set
			{
				dbItemsFilter = value;
				OnPropertyChanged(nameof(DbItemsFilter));
			}
		}

		public abstract List<IAttributeDescriptor> SearcheableAttributes { get; }

		protected abstract void RefreshDbItemList();

		#endregion

		#region Progressinstructions

		public bool InProgress { get; private set; }

		public string ProgressText
		{
			get { return progressText; }
			// For example, "Loading" makes InProgress true, while "" or null makes it false. Both
			// properties are notified, and WpfUtil.DoEvents is then called on every assignment.
			set
			{
				progressText = value;
				InProgress = !string.IsNullOrEmpty(progressText);
				OnPropertyChanged(nameof(ProgressText));
				OnPropertyChanged(nameof(InProgress));
				WpfUtil.DoEvents();
			}
		}

		#endregion

		#region UpdateGaltenix

		public bool UpdateGaltenixData { get; set; }
		public bool UserHasGaltenixWriteAccess { get; protected set; }
		public abstract bool IsWriteToGaltenixExpected { get; }

		#endregion

		#region DbItem list

		public IList<DbParametricItem> DbItemsOnSelectedLevel { get; protected set; }
		public IColumnManager DbItemsListColumns { get; protected set; }
		public IColumnManager TemplateListColumns { get; protected set; }	
		public IGridListViewSaver GridListViewSaver { get; protected set; }
		public DelegateCommand BuildDbItemsOnSelectedLevelCommand { get; set; }
		public DelegateCommand ReBuildTemplatesCommand { get; set; }

		public abstract string AttributeConfigurationName { get; }

		public abstract DbParametricItem SelectedDbItem { get; set; }

		#endregion

		/// <summary>
		/// The constructor leaves every command and collection null. Derived classes must assign
		/// them before SelectedLevel or the commands are used.
		/// </summary>
		protected LinkViewModelBase()
		{
		}
	}
}
