/*
 * Code-behind for a grid list of files that works like the icon view: selection changes and file
 * drops become weak events, ChangeSelection rewrites the selection with notifyEvents off so no
 * SelectionChanged echoes back, and drag-over refuses non-file payloads. It also raises
 * DoubleClick with the selected item when that item is a File, and exposes the grid's
 * column-editing and Excel-export commands.
 */
using System;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYVARO.Files.Views
{
	public partial class FilePanelListView : UserControl, IView
	{
		public WeakEvent<IList> SelectionChanged = new WeakEvent<IList>();
		public WeakEvent<SYVARO.Files.Model.FileAddData> FileDropped = new WeakEvent<SYVARO.Files.Model.FileAddData>();
		public WeakEvent<File> DoubleClick = new WeakEvent<File>();

		private bool notifyEvents = true;

		public FilePanelListView()
		{
			InitializeComponent();
		}

		public void ChangeSelection(IEnumerable<object> items)
		{
			notifyEvents = false;
			ListView.SelectedItems.Clear();
			items.ForEach(x => ListView.SelectedItems.Add(x));
			notifyEvents = true;
		}

		public void EditColumns()
		{
			ListView.EditColumnsCommand.Execute(null);
		}

		public void ExportToExcel(string title)
		{
			// The title is passed through unchanged as the export command's parameter.
			ListView.Export2ExcelCommand.Execute(title);
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Unlike the icon view, the event args are not marked handled here, so the change
			// keeps routing.
			if (notifyEvents)
				SelectionChanged.Fire(ListView.SelectedItems);
		}

		private void ListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Double-click acts on the grid's current SelectedItem, not on a hit-tested row; an
			// empty or non-File selection fires nothing.
			var selectedFile = ((GridListView)sender).SelectedItem as File;
			if (selectedFile != null)
				DoubleClick.Fire(selectedFile);
		}

		private void FilePanelListView_OnDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

			var files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files == null || files.Length == 0) return;

			// http://stackoverflow.com/questions/2210952/drag-file-from-outlook-to-wpf-datagrid-control-crashes-the-application

			Action dropFiles = () =>
			{
				FileDropped.Fire(new SYVARO.Files.Model.FileAddData(files));
				e.Handled = true;
			};

			// Raised later through the dispatcher at Send priority rather than inside the drop
			// handler, as the comment above points to.
			Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, dropFiles);
		}

		private void FilePanelListView_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) return;

			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}
	}
}
