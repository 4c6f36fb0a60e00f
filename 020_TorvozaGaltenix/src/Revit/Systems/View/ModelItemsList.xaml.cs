/*
 * A list control whose selection can be set from code without echoing that change back to
 * subscribers. SetSelection runs inside NoificationHandler.DoWithoutNotification, and the WPF
 * SelectionChanged handler runs through OnNotified. Selection changes raised while SetSelection
 * runs are therefore swallowed, and only user-driven changes reach SelectionChangedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.Systems.View
{
    public partial class ModelItemsList : UserControl, IListView
    {
        /// <summary>
        /// Holds the suppression flag that is shared by SetSelection and the selection handler.
        /// </summary>
        private readonly NoificationHandler handler = new NoificationHandler();
        public ModelItemsList()
        {
            this.InitializeComponent();
        }

        public event Action<IList> SelectionChangedEvent;

        /// <summary>
        /// An empty sequence clears the selection in Extended mode and sets SelectedItem to null in
        /// the other modes.
        /// </summary>
        public void SetSelection(IEnumerable<object> toBeSelectedItems)
        {
            this.handler.DoWithoutNotification(() =>
            {
                // Only Extended mode supports multiple selection here, so in that mode every item
                // is added.
                if (this.ListOfItems.SelectionMode == SelectionMode.Extended)
                {
                    this.ListOfItems.SelectedItems.Clear();

                    toBeSelectedItems.ForEach(x => this.ListOfItems.SelectedItems.Add(x));
                    return;
                }

                // The input is reused when it is already an IList, so it is not copied; only the
                // first item gets selected.
                var items = toBeSelectedItems as IList<object> ?? toBeSelectedItems.ToList();
                this.ListOfItems.SelectedItem = items.FirstOrDefault();
            });
        }

        private void ListOfItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while SetSelection is running.
            this.handler.OnNotified(() =>
            {
                if (this.SelectionChangedEvent != null)
                    this.SelectionChangedEvent(this.ListOfItems.SelectedItems);
            });
        }
    }

    /// <summary>
    /// A single boolean gate that lets code run without triggering the OnNotified callbacks.
    /// </summary>
    public class NoificationHandler
    {
        private bool doNotNotify;

        public void OnNotified(Action action)
        {
            if (!this.doNotNotify)
                action();
        }

        /// <summary>
        /// The flag is set only while the action runs, so calls made meanwhile to OnNotified on the
        /// same instance are suppressed.
        /// </summary>
        public void DoWithoutNotification(Action action)
        {
            this.doNotNotify = true;
            action();
            this.doNotNotify = false;
        }
    }
}
