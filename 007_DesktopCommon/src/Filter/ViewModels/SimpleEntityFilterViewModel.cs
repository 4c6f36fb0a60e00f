using System;
using System.Collections.Generic;
using Desktop.Common.Filter.Views;
using Desktop.Common.Search;
using Domain;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Filter.ViewModels
{
    // this view model is used for advanced seach where we're not sure what entity types we're searching
    // hence we don't know the mapper for such entity type
    public class SimpleEntityFilterViewModel<TItem>: ViewModelBase<SimpleFilterView>, ISaveable where TItem: DbParametricItem, new()
    {
        private readonly IList<EntityTypeViewModel> entityTypes;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        public WeakEvent Change = new WeakEvent();

        /// <summary>
        /// The group starts with its parts flagged as the only level in the group, which is how the
        /// simple single-list layout is shown.
        /// </summary>
        public SimpleEntityFilterViewModel(SimpleFilterView view, IList<EntityTypeViewModel> entityTypes, ISearchColumnDefinitionBuilder definitionBuilder) : base(view)
        {
            this.entityTypes = entityTypes;
            this.definitionBuilder = definitionBuilder;
            Group = new FilterGroupEntityViewModel<TItem>(new FilterGroupView(), this.entityTypes, this.definitionBuilder);
            Group.FilterParts.ForEach(fp => fp.Level.IsOnlyLevelInGroup = true);
            Group.Changed += OnFilterChanged;
        }

        private bool isDirty;

        private bool isReadOnly;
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

        public FilterGroupEntityViewModel<TItem> Group { get; private set; }

        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;
                Notify(() => IsDirty);
                // Every assignment publishes FilterChanged, including setting the flag to false,
                // so listeners may be told of a change even when nothing was edited.
                Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new FilterChanged());
            }
        }

        public bool IsValid
        {
            get { return Group.IsValid; }
        }

        /// <summary>
        /// Replaces the group with a fresh one. The new group's parts are not flagged as the only
        /// level, unlike the group made in the constructor; it keeps the read-only mode, and its
        /// edits mark the filter dirty. Listeners rebind through the Group notification.
        /// </summary>
        public void Clear()
        {
            Group = new FilterGroupEntityViewModel<TItem>(new FilterGroupView(), entityTypes, definitionBuilder);
            Group.IsReadOnly = isReadOnly;
            Group.Changed += OnFilterChanged;
            Group.Changed += () => { IsDirty = true; };
            Notify(() => Group);
        }

        public IFilterFactory GetDbFilterFactory(Type filterEntityType)
        {
            return Group.GetDbFilterFactory(filterEntityType);
        }

        /// <summary>
        /// A factory that is not a CompositeDbFilterFactory reaches the group as null.
        /// </summary>
        public void SetDbFilterFactory(IFilterFactory factory, Type filterEntityType)
        {
            Group.SetDbFilterFactory(factory as CompositeDbFilterFactory, filterEntityType);
            // Each call adds another dirty handler to the same group, so loading repeatedly stacks
            // handlers. Edits made before any load leave IsDirty unset.
            Group.Changed += () => { IsDirty = true; };
        }

        private void OnFilterChanged()
        {
            Change.Fire();
        }
    }
}
