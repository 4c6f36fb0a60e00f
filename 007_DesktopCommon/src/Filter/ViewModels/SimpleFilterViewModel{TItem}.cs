/*
 * Wraps one filter group for the simple tab and forwards its changes through the weak Change
 * event. The constructor flags every initial part as the only level in its group. Loading a
 * factory goes into the current group and makes later group changes set IsDirty. Clear swaps in a
 * new group and announces it. The read-only mode lives here and is pushed into whichever group is
 * current.
 */
using Desktop.Common.Filter.Views;
using Domain;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Filter.ViewModels
{
    public class SimpleFilterViewModel<TItem> : ViewModelBase<SimpleFilterView>, ISaveable where TItem: DbParametricItem, new()
    {
        /// <summary>
        /// Fired on every group change, both from the constructor's group and from groups made by
        /// Clear.
        /// </summary>
        public WeakEvent Change = new WeakEvent();

        public SimpleFilterViewModel(SimpleFilterView view) : base(view)
        {
            Group = new FilterGroupViewModel<TItem>(new FilterGroupView());
            // Only the parts present at construction are flagged here.
            Group.FilterParts.ForEach(fp => fp.IsOnlyLevelInGroup = true);
            Group.Changed += OnFilterChanged;
        }

        private bool isDirty;

        private bool isReadOnly;
        /// <summary>
        /// Setting this also updates the current group. Clear copies the stored value into a
        /// replacement group.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                Notify(() => IsReadOnly);
                Group.IsReadOnly = value;
            }
        }

        public FilterGroupViewModel<TItem> Group { get; private set; }

        /// <summary>
        /// Each set publishes FilterChanged on the global messenger, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;
                Notify(() => IsDirty);
                Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new FilterChanged());
            }
        }

        public bool IsValid
        {
            get { return Group.IsValid; }
        }

        /// <summary>
        /// The fresh group keeps the read-only mode and gets the dirty handler that loading sets
        /// up.
        /// </summary>
        public void Clear()
        {
            Group = new FilterGroupViewModel<TItem>(new FilterGroupView());
            Group.IsReadOnly = isReadOnly;
            Group.Changed += OnFilterChanged;
            Group.Changed += () => { IsDirty = true; };
            // Group's setter is private and silent, so bindings learn of the new group only
            // through this notification.
            Notify(() => Group);
        }

        public IFilterFactory GetDbFilterFactory()
        {
            // The filter is always built for TItem, unlike the complex editor, which takes the
            // type as an argument.
            return Group.GetDbFilterFactory(typeof(TItem));
        }

        public void SetDbFilterFactory(IFilterFactory factory)
        {
            // The factory is passed on as CompositeDbFilterFactory. A factory of any other type
            // arrives as null.
            Group.SetDbFilterFactory(factory as CompositeDbFilterFactory);
            // After a load, any later group change sets IsDirty, which publishes FilterChanged.
            Group.Changed += () => { IsDirty = true; };
        }

        private void OnFilterChanged()
        {
            Change.Fire();
        }
    }
}
