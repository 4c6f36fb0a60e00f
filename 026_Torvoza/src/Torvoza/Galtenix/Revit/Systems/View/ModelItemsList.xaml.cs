/*
 * Code-behind for a list control whose selection can be set from code without echoing back to
 * listeners. SetSelection runs inside NoificationHandler.DoWithoutNotification, which raises a
 * flag that makes the selection-changed handler drop the event. A change made by the user leaves
 * the flag down, so SelectionChangedEvent fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.Systems.View
{
  /// <summary>
  /// Interaktionslogik für ModelItemsList.xaml
  /// </summary>
  public partial class ModelItemsList : UserControl, IListView
  {
    private readonly NoificationHandler handler = new NoificationHandler();

    public ModelItemsList()
    {
      InitializeComponent();
    }

    public event Action<IList> SelectionChangedEvent;

    /// <summary>
    /// In Extended mode every given item is selected; in any other mode only the first item is, so
    /// [a, b] selects just a.
    /// </summary>
    public void SetSelection(IEnumerable<object> toBeSelectedItems)
    {
      handler.DoWithoutNotification(()=>
      {
        if (ListOfItems.SelectionMode == SelectionMode.Extended)
        {
          ListOfItems.SelectedItems.Clear();
          toBeSelectedItems.ForEach(x => ListOfItems.SelectedItems.Add(x));
        }
        else
        {
          // Reuses the sequence when it already is a list, otherwise materializes it once before
          // FirstOrDefault; an empty sequence clears the selection.
          var items = toBeSelectedItems as IList<object> ?? toBeSelectedItems.ToList();
          ListOfItems.SelectedItem = items.FirstOrDefault();
        }
      });
    }

    private void ListOfItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      handler.OnNotified(() => SelectionChangedEvent?.Invoke(ListOfItems.SelectedItems));
    }
  }

  /// <summary>
  /// Shared flag between SetSelection and the selection handler: actions passed to OnNotified run
  /// only while DoWithoutNotification is not executing.
  /// </summary>
  public class NoificationHandler
  {
    private bool doNotNotify;
    public void OnNotified(Action action)
    {
      if (!doNotNotify)
      {
        action();
      }
    }

    public void DoWithoutNotification(Action action)
    {
      doNotNotify = true;
      action();
      doNotNotify = false;
    }
  }
}
