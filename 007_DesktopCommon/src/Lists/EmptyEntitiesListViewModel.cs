/*
 * An entities list that holds nothing: it owns a new, empty view, keeps no values, ignores changes
 * to its list and never reports a change.
 */
using System.Collections.Generic;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Common.Lists
{
    public class EmptyEntitiesListViewModel<T> : ViewModelBase<EntitiesListView>, IEntitiesListViewModel<T>
    {
        public IEnumerable<T> Values { get; } = new List<T>();

        public EmptyEntitiesListViewModel() : base(new EntitiesListView())
        {
        }

        public T SelectedValue { get; set; }

        public bool HasChanged { get; }

        /// <summary>
        /// Ignores the given values, so Values stays empty.
        /// </summary>
        public void ChangeList(IEnumerable<T> newValues, bool reset = false)
        {
        }

        public WeakEvent<T> SelectionChanged { get; set; } = new WeakEvent<T>();
    }
}
