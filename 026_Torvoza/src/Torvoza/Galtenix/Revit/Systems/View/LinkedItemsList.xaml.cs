/*
 * Code-behind for a list control that republishes each selection change of its ListItems element
 * through SelectionChangedEvent as the selected items.
 */
using System;
using System.Collections;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Systems.View
{
  /// <summary>
  /// Interaktionslogik für LinkedItemsList.xaml
  /// </summary>
  public partial class LinkedItemsList : UserControl, IListView
  {
    public LinkedItemsList()
    {
      InitializeComponent();
    }

    public event Action<IList> SelectionChangedEvent;

    /// <summary>
    /// Raised with the control's live SelectedItems collection, so subscribers can read every
    /// selected entry.
    /// </summary>
    private void ListItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      SelectionChangedEvent?.Invoke(this.ListItems.SelectedItems);
    }
  }
}
