/*
 * Shows files as a selectable icon list and builds each file's context menu from view models on
 * demand. Selection changes go out through SelectionChanged, and double clicks go out through
 * DoubleClick, both as weak events. A presenter can push its own selection in through
 * ChangeSelection without echoing it back. Context menu items come from
 * GetFileContextMenuItemsFunc each time a menu opens. They stay live after creation: enabled and
 * checked states follow their view models, and submenus rebuild whenever their item collections
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Frontend.Controls.WPF.ContextMenu;
using Infrastructure.Notification;
using Frontend.WPF.Framework.Values;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using BaseContextMenuItemViewModel = Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Control = System.Windows.Controls.Control;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MenuItem = System.Windows.Controls.MenuItem;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace Desktop.Common.Files {
	/// <summary>
	/// Interaction logic for FilePanelIconsView.xaml
	/// </summary>
	public partial class FilePanelIconsView : UserControl, IView
	{
		/// <summary>
		/// Gates SelectionChanged; it is false only while ChangeSelection rewrites the selection.
		/// </summary>
		private bool notifyEvents = true;

		public WeakEvent DoubleClick { get; set; } = new WeakEvent();
		public WeakEvent<IList> SelectionChanged { get; set; } = new WeakEvent<IList>();

		public FilePanelIconsView()
		{
			InitializeComponent();
		}

		public Func<IList<BaseContextMenuItemViewModel>> GetFileContextMenuItemsFunc { get; set; } = null;

		public void ChangeSelection(IEnumerable<object> items)
		{
			// Muting notifications stops the Clear and Add calls below from firing one
			// SelectionChanged per item back to the caller that already knows the new selection.
			notifyEvents = false;
			ListBox.SelectedItems.Clear();
			items.ForEach(x => ListBox.SelectedItems.Add(x));
			notifyEvents = true;
		}

		private void ListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Marking the event handled keeps the list's selection change from bubbling to
			// ancestor Selector handlers.
			e.Handled = true;
			if (notifyEvents)
			{
				SelectionChanged.Fire(ListBox.SelectedItems);
			}
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		System.Windows.Threading.Dispatcher IView.Dispatcher
		{
			get { return Dispatcher; }
		}

		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			DoubleClick.Fire();
		}

		private void ListBox_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Without a supplier the element keeps whatever context menu it already had.
			if (GetFileContextMenuItemsFunc == null)
			{
				return;
			}

			var source = e.Source as FrameworkElement;

			// A fresh menu is attached on every opening, so items from a previous opening never
			// pile up.
			source.ContextMenu = new ContextMenu();

			var viewModels = GetFileContextMenuItemsFunc?.Invoke();
			if (!viewModels.Any())
			{
				return;
			}

			AddContextMenuItems(source.ContextMenu.Items, viewModels);
			// A separator is appended after the generated items, so they always end with one.
			source.ContextMenu.Items.Add(new Separator());
		}

		private void AddContextMenuItems(IList items, IEnumerable<BaseContextMenuItemViewModel> viewModels)
		{
			foreach (var item in viewModels)
			{
				if (item.IsSeparator)
				{
					items.Add(new Separator());
					continue;
				}

				var menuItem = new MenuItem
				{
					Command = item.Command,
					Header = item.Header,
					FontWeight = item.FontWeight,
					CommandParameter = item.Parameter,
					IsChecked = item.IsChecked,
					IsEnabled = item.IsEnabled,
					InputGestureText = item.InputGestureText,
					HorizontalContentAlignment = HorizontalAlignment.Left,
					VerticalContentAlignment = VerticalAlignment.Center
				};

				// Enabled and checked states are pushed from the view model onto the menu item for
				// as long as both live, not just copied once.
				item.SubscribeToChange(() => item.IsEnabled, v =>
				{
					menuItem.IsEnabled = v.IsEnabled;
				});

				item.SubscribeToChange(() => item.IsChecked, v =>
				{
					menuItem.IsChecked = v.IsChecked;
				});

				items.Add(menuItem);

				// The builder runs before SubMenuItems is read, so a view model can fill its
				// submenu lazily, only when a menu is actually shown.
				if (item is ISubMenuBuilder builder)
				{
					builder.BuildSubMenu();
				}

				if (item.SubMenuItems == null)
				{
					continue;
				}

				// On any change the submenu is cleared and rebuilt from the whole collection,
				// rather than patched item by item.
				item.SubMenuItems.CollectionChanged += (s, e) =>
				{
					menuItem.Items.Clear();
					AddContextMenuItems(menuItem.Items, item.SubMenuItems);
				};

				if (item.SubMenuItems.Count > 0)
				{
					AddContextMenuItems(menuItem.Items, item.SubMenuItems);
				}
			}
		}
	}
}
