/*
 * Navigation tab that defers creating the real tab until EnsureNavigationTabInitialized calls the
 * factory, then forwards every member except Title and IsDefault to it.
 */
using System;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.WPF.View;

namespace Desktop.Common.Navigation
{
	public class NavigationTabShell : INavigationTab, ISupportPreservedSelection
	{
		private readonly Func<INavigationTab> createNavigationTab;
		/// <summary>
		/// Null until EnsureNavigationTabInitialized runs; every forwarding member dereferences it,
		/// so using one earlier throws NullReferenceException.
		/// </summary>
		private INavigationTab navigationTab;

		public NavigationTabShell(string title, Func<INavigationTab> createNavigationTab)
		{
			this.createNavigationTab = createNavigationTab;
			Title = title;
		}

		/// <summary>
		/// Kept on the shell, so the title is readable before the tab exists and setting it leaves
		/// the wrapped tab's title unchanged.
		/// </summary>
		public string Title { get; set; }

		public bool IsDefault { get; set; }

		public Type EntityType => navigationTab.EntityType;

		public bool IsLoaded => navigationTab.IsLoaded;

		public Type RootNodeType => navigationTab.RootNodeType;

		public bool IsSelected
		{
			get => navigationTab.IsSelected;
			set => navigationTab.IsSelected = value;
		}

		public IView View => navigationTab.View;

		public void EnsureNavigationTabInitialized()
		{
			// Once the factory has returned a non-null tab, later calls keep that tab.
			if (navigationTab == null)
			{
				navigationTab = createNavigationTab();
			}
		}

		public void Focus()
		{
			navigationTab.Focus();
		}

		public void ReloadData()
		{
			navigationTab.ReloadData();
		}

		public void Unload()
		{
			navigationTab.Unload();
		}

		public void Setup()
		{
			navigationTab.Setup();
		}

		public void PreserveSelection()
		{
			navigationTab.PreserveSelection();
		}

		public void ClearSelection()
		{
			navigationTab.ClearSelection();
		}

		public void RestoreSelection()
		{
			navigationTab.RestoreSelection();
		}
	}
}
