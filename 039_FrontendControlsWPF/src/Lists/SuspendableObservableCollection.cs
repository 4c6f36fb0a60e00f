/*
 * An ObservableCollection whose change notifications can be held back. While SuppressNotification
 * is true, every change event is swallowed and remembered; switching it back to false raises a
 * single Reset, but only if something changed in the meantime. Batch methods for inserting, adding
 * and replacing content are added on top.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Frontend.Controls.WPF.Lists
{
    public class SuspendableObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Records that at least one event was swallowed while notifications were suppressed.
        /// </summary>
        private bool notificationSuppressed;
        private bool suppressNotification;

        public SuspendableObservableCollection() { }
        public SuspendableObservableCollection(IEnumerable<T> items) : base(items) { }

        public bool SuppressNotification
        {
            get
            {
                return this.suppressNotification;
            }

            set
            {
                this.suppressNotification = value;
                // For example, if the flag is set to true, three items are added and the flag is
                // then set to false, one Reset is raised; setting it to false with no changes
                // raises nothing.
                if (this.suppressNotification || !this.notificationSuppressed)
                {
                    return;
                }

                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                this.notificationSuppressed = false;
            }
        }

        public void InsertRange(int index, IEnumerable<T> itemsToInsert)
        {
            // Items are inserted straight into the inner list, and each one raises its own Add
            // event at its index, so inserting two items at index 3 raises events for indexes 3
            // and 4.
            int counter = index;
            foreach (T item in itemsToInsert)
            {
                this.Items.Insert(counter, item);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, counter));
                counter++;
            }
        }

        public void AddRange(IEnumerable<T> itemsToAdd)
        {
            foreach (T item in itemsToAdd)
            {
                // Each Add raises its own event unless notifications are suppressed.
                base.Add(item);
            }
        }

        public void ReplaceContent(IEnumerable<T> itemsToAdd)
        {
            // The clear raises a Reset event, and each item added afterwards raises its own event.
            this.ClearItems();
            this.AddRange(itemsToAdd);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.SuppressNotification)
            {
                // The event is dropped, and the flag makes the setter raise a Reset once
                // suppression ends.
                this.notificationSuppressed = true;
                return;
            }
            base.OnCollectionChanged(e);
        }
    }
}
