/*
 * Base view model for a navigation tab whose tree is loaded only when its view raises the Loaded
 * command, and which can save and restore the selected tree item across reloads. The tree view
 * model is looked up on every call as the DataContext of a UserControl inside the view. IsLoaded
 * keeps the tree from loading twice until Unload clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.View;
using Frontend.WPF.VisualTree;

namespace Desktop.Common.Navigation
{
	/// <summary>
	/// A base class for a NavigationTab structure.
	/// Lazily loads its underlying content.
	/// Supports an optional setup step that runs on application startup to ensure any cache
	/// tables, etc. can be loaded serially at a predictable time.
	/// </summary>
	public abstract class LazyNavigationPaneViewModel : PropertyChangedImpl, INavigationTab, ISupportPreservedSelection
	{
		private bool isDefault;

		protected LazyNavigationPaneViewModel(IView view)
		{
			View = view;
			LoadedCommand = new DelegateCommand(OnLoadedEventFired);
		}

		public abstract string Title { get; }

		public ICommand LoadedCommand { get; }

		/// <summary>
		/// Ids of the last selected item and its parents, kept until another non-empty selection is
		/// saved, so RestoreSelection can reselect that item after a reload.
		/// </summary>
		private List<string> savedSelection = new List<string>();

		public bool IsDefault
		{
			get { return isDefault; }
			private set
			{
				isDefault = value;
				Notify("IsDefault");
			}
		}

		public Type EntityType { get; protected set; }

		public bool IsLoaded { get; private set; }

		public bool IsSelected { get; set; }

		public Type RootNodeType { get; protected set; }

		public IView View { get; }

		public void PreserveSelection()
		{
			LazyTreeViewViewModel viewModel = GetTreeViewViewModel();
			ILazyTreeViewItem selected = viewModel.SelectedItem;
			if (selected != null)
				savedSelection = viewModel.GetSelectedItemIdAndParentIdsRecursive(selected).ToList();
		}

		public void ClearSelection()
		{
			ILazyTreeViewItem selected = GetTreeViewViewModel()?.SelectedItem;
			if (selected != null)
				selected.IsSelected = false;
		}

		public void RestoreSelection()
		{
			GetTreeViewViewModel()?.ExpandAndSelectChild(savedSelection);
		}

		public void Focus()
		{
			if (!IsLoaded)
				return;

			GetTreeViewViewModel().Focus();
		}

		public void ReloadData()
		{}

		public void ForceReload()
		{
			PopulateTreeView();
		}

		public void Unload()
		{
			if (!IsLoaded)
				return;

			GetTreeViewViewModel().Unload();
			IsLoaded = false;
		}

		public virtual void Setup()
		{}

		public void Configure(IsDefault isDefault)
		{
			// Only IsDefault.Yes yields true; any other value clears the flag.
			IsDefault = isDefault == Desktop.Common.Navigation.IsDefault.Yes;
		}

		protected virtual void OnLoad()
		{}

		protected virtual void OnUnload()
		{}

		protected LazyTreeViewViewModel GetTreeViewViewModel()
		{
			// Throws InvalidCastException when View is not a UserControl; a null DataContext
			// yields null, which is why the selection helpers use the null-conditional call.
			return (LazyTreeViewViewModel) VisualHelper.FindVisualChild<UserControl>((UserControl) View).DataContext;
		}

		private void OnLoadedEventFired(object unused)
		{
			OnLoad();
			PopulateTreeView();
		}

		private void PopulateTreeView()
		{
			if (IsLoaded)
				return;

			// The flag is set before loading, so on a second Loaded event or a ForceReload of a
			// loaded tab this method returns early instead of loading again.
			IsLoaded = true;
			GetTreeViewViewModel().Load();
			RestoreSelection();
		}
	}
}
