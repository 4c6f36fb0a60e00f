/*
 * Wraps a single `FilterGroupViewModel` as a simple, one-group filter that can be saved. Group
 * changes are forwarded through `Change`. The dirty flag is wired to the group only by `Clear` and
 * `SetDbFilterFactory`. Filter state is read and written as a composite filter factory built
 * against the mapper's target type.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using Desktop.Common.Filter.Views;
using Desktop.Common.ViewModels;
using Domain.Services.Filter;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Language = Languages.Language;

namespace Desktop.Common.Filter.ViewModels
{
    public class SimpleFilterViewModel : ViewModelBase<SimpleFilterView>, ISaveable
    {
        private readonly IItemPropertyMapper mapper;
        private readonly IList<EntityTypeWithName> entityTypes;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly ValueSelectorFactory valueSelectorFactory;
        private bool isDirty;
        private bool isReadOnly;

        public WeakEvent Change { get; set; } = new WeakEvent();

        public SimpleFilterViewModel(
            IList<EntityTypeWithName> entityTypes,
            IItemPropertyMapper mapper,
            ISearchColumnDefinitionBuilder definitionBuilder,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            ValueSelectorFactory valueSelectorFactory,
            bool isEditable)
            : base(new SimpleFilterView())
        {
            IsEditable = isEditable;
            this.mapper = mapper;
            this.entityTypes = entityTypes;
            this.definitionBuilder = definitionBuilder;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.valueSelectorFactory = valueSelectorFactory;
            Group = new FilterGroupViewModel(mapper, entityTypes, definitionBuilder, itemPropertyMapperFactory, this.valueSelectorFactory);
            // Parts present at construction are marked as the only level in the group. Groups
            // created later by `Clear` do not get this flag here.
            Group.FilterParts.ForEach(fp => fp.IsOnlyLevelInGroup = true);
            // Only change forwarding is wired here; edits to this first group do not set `IsDirty`
            // until `Clear` or `SetDbFilterFactory` has run.
            Group.Changed += OnFilterChanged;
        }

        public bool IsEditable { get; }

        public string Title => Language.GetLang("LANG_FILTER_SIMPLE");

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }

            set
            {
                isReadOnly = value;
                Notify(() => IsReadOnly);

                Group.IsReadOnly = value;
            }
        }

        public FilterGroupViewModel Group { get; private set; }

        public bool IsDirty
        {
            get
            {
                return isDirty;
            }

            set
            {
                isDirty = value;
                Notify(() => IsDirty);
                // Publishes to the global messenger on every assignment, including resetting to
                // false.
                Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(FilterChangedEvent.Empty);
            }
        }

        public bool IsValid
        {
            get
            {
                return Group.IsValid;
            }
        }

        public void Clear()
        {
            // The group is replaced rather than emptied. Read-only state and handlers are
            // reapplied, and `Group` is notified so the view rebinds to the new instance.
            Group = new FilterGroupViewModel(mapper, entityTypes, definitionBuilder, itemPropertyMapperFactory, valueSelectorFactory);
            Group.IsReadOnly = isReadOnly;
            Group.Changed += OnFilterChanged;
            Group.Changed += () => IsDirty = true;
            Notify(() => Group);
        }

        public IFilterFactory GetDbFilterFactory()
        {
            return Group.GetDbFilterFactory(mapper.TargetType);
        }

        public void SetDbFilterFactory(IFilterFactory factory)
        {
            // A factory that is not a `CompositeDbFilterFactory` becomes null here and is passed
            // on as such.
            var compositeFactory = factory as CompositeDbFilterFactory;
            Group.SetDbFilterFactory(compositeFactory);
            // Adds another dirty-flag handler on every call.
            Group.Changed += () => IsDirty = true;
        }

        private void OnFilterChanged()
        {
            Change.Fire();
        }
    }
}
