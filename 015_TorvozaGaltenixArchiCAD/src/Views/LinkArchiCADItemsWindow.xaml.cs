/*
 * Code-behind for a window whose tree view, once loaded, gets a behaviour that binds the tree's
 * selected item two-way to a property named SelectedLevel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AddIns;
using Microsoft.Xaml.Behaviors;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Frontend.WPF.Behaviors;
using Torvoza.Galtenix.Addins.Repositories;

namespace Torvoza.Galtenix.ArchiCAD.Views  {
	/// <summary>
	/// Interaction logic for LinkArchiCADItemsWindow.xaml
	/// </summary>
	public partial class LinkArchiCADItemsWindow : Window {

		public LinkArchiCADItemsWindow() {
			this.InitializeComponent();
		}

		void TreeViewLoaded(object sender, RoutedEventArgs e) {
			var selItemBehaviour = new BindableSelectedItemBehaviour();
			var treeView         = (TreeView)sender;
			var binding          = new Binding ("SelectedLevel") { Mode = BindingMode.TwoWay };

			Interaction.GetBehaviors(treeView).Add (selItemBehaviour);
			// UpdateTarget pushes the current SelectedLevel value into the behaviour straight
			// away, rather than waiting for the source to change.
			BindingOperations.SetBinding(selItemBehaviour, BindableSelectedItemBehaviour.SelectedItemProperty, binding).UpdateTarget();
		}
	}
}
