/*
 * Code-behind for a list box of file icons that reports selection changes and file drops as weak
 * events. ChangeSelection lets an owner set the selection without it being echoed back:
 * notifyEvents is off while SelectedItems is rewritten, so the selection handler fires nothing.
 * Dropped file paths are raised as FileAddData through the dispatcher, and drag-over refuses any
 * payload that is not a file drop.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using SYVARO.Files.Model;
using Action = System.Action;

namespace SYVARO.Files.Views
{
	public partial class FilePanelIconsView : UserControl, IView
	{
    	public WeakEvent<IList> SelectionChanged = new WeakEvent<IList>();
		public WeakEvent<FileAddData> FileDropped = new WeakEvent<FileAddData>();

		private bool notifyEvents = true;

		public FilePanelIconsView()
		{
			InitializeComponent();
		}

		public void ChangeSelection(IEnumerable<object> items)
		{
			notifyEvents = false;
			ListBox.SelectedItems.Clear();
			items.ForEach(x => ListBox.SelectedItems.Add(x));
			notifyEvents = true;
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		private void ListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Marked handled so this selection change does not keep routing to enclosing controls.
			e.Handled = true;
			if (notifyEvents)
				SelectionChanged.Fire(ListBox.SelectedItems);
		}

		private void ListBox_OnDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

			var files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files == null || files.Length == 0) return;

			// http://stackoverflow.com/questions/2210952/drag-file-from-outlook-to-wpf-datagrid-control-crashes-the-application

			Action dropFiles = () =>
			{
				FileDropped.Fire(new FileAddData(files));
				e.Handled = true;
			};

			// Raised later through the dispatcher at Send priority rather than inside the drop
			// handler, as the comment above points to.
			Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, dropFiles);
		}

		private void ListBox_DragOver(object sender, DragEventArgs e)
		{
			// File drops keep the default effect; any other payload shows that no drop is allowed.
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) return;

			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}
	}
}
