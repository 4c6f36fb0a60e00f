/*
 * Wraps a classification entry for a selectable list, labelling it with the entry's code and name
 * and firing a weak event whenever its selection flag is assigned.
 */
using Domain;
using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.ClassificationSelection
{
    public class ClassificationEntryViewModel
    {
        private bool isSelected;

        public ClassificationEntryViewModel(ClassificationEntry entry)
        {
            Entry = entry;
            IsSelectedChanged = new WeakEvent();
        }

        public ClassificationEntry Entry { get; }

        /// <summary>
        /// The setter is public, so assigning a new WeakEvent drops every listener registered on
        /// the old one.
        /// </summary>
        public WeakEvent IsSelectedChanged { get; set; }

        public string Label => Entry.CodeAndName;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The event fires on every assignment, even when the value does not change.
                isSelected = value;
                IsSelectedChanged.Fire();
            }
        }
    }
}
