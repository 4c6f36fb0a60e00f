/*
 * Code-behind for a list control that forwards every selection change as its current selected
 * items through SelectionChangedEvent, so a view model can react without touching the control.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using Torvoza.Galtenix.Revit.Systems.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.View
{
  /// <summary>
  /// Interaktionslogik für GaltenixItemsList.xaml
  /// </summary>
  public partial class GaltenixItemsList : UserControl, IListView
  {
    public GaltenixItemsList()
    {
      InitializeComponent();
    }

    public event Action<IList> SelectionChangedEvent;

    /// <summary>
    /// Passes the live SelectedItems collection, not a copy, so handlers see it as it stands when
    /// they read it.
    /// </summary>
    private void ListOfItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      SelectionChangedEvent?.Invoke(ListOfItems.SelectedItems);
    }
  }
}
