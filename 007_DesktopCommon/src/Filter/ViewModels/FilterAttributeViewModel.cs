/*
 * Builds the attribute choices for one filter row's column picker and tracks which one is
 * selected. The constructor turns each given descriptor into an option, appends one "more" marker
 * per entity type, can put a blank option first, and exposes the list through a collection view
 * grouped by GroupName. Picking a marker through SelectionChanged opens a field chooser by
 * publishing a request on the global messenger; the chosen descriptor is reused if it is already
 * listed, or added otherwise, and then selected. SetSelectedAttribute restores a stored selection,
 * building a descriptor through the primary type's property mapper when no listed option matches.
 */
namespace Desktop.Common.Filter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using Domain.Services.Filter;

    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.ViewModel;

    using Infrastructure.Extensions;
    using Infrastructure.Notification;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.AvailabilityRules;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Property;
    using Infrastructure.ORM.Property.Mapper;

    using Languages;
    using Desktop.Common.Events;
    using Desktop.Common.Filter.Views;

    public class FilterAttributeViewModel : ViewModelBase<FilterAttributeView>
    {
        /// <summary>
        /// Options whose descriptor belongs to a different entity type get that entity's name as a
        /// prefix; descriptors of this type get none.
        /// </summary>
        private readonly Type primarySearchType;

        /// <summary>
        /// Held as the result of AsList, because it is enumerated once for the markers and again on
        /// every CreateAttributeOption lookup.
        /// </summary>
        private readonly IEnumerable<EntityTypeWithName> entityTypes;

        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        private IAttributeOption selectedColumn;

        /// <summary>
        /// Fired on every assignment to SelectedColumn, including assignments of the value already
        /// selected.
        /// </summary>
        public WeakEvent Changed { get; set; } = new WeakEvent();

        public FilterAttributeViewModel(IEnumerable<IAttributeDescriptor> attributes, Type primarySearchType, IEnumerable<EntityTypeWithName> entityTypes, IHierarchyAvailabilityRuleProvider hierarchyAvailabilityRuleProvider, IItemPropertyMapperFactory itemPropertyMapperFactory, bool includeEmptyOption = false)
            : base(new FilterAttributeView())
        {
            this.primarySearchType = primarySearchType;
            this.entityTypes = entityTypes.AsList();
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            // Descriptor options come first in their given order, followed by one marker per
            // entity type.
            var list =
                attributes.Select(
                    d => this.CreateAttributeOption(d))
                .Concat(this.entityTypes.Select(t => new MoreMarker(t, hierarchyAvailabilityRuleProvider)))
                .ToList();

            if (includeEmptyOption)
            {
                // Inserted at index 0 so the blank choice heads the list.
                list.Insert(0, new EmptyAttributeOption());
            }

            this.AttributeList = new ObservableCollection<IAttributeOption>(list);
            this.CollectionView = CollectionViewSource.GetDefaultView(this.AttributeList);
            // Grouping uses each option's GroupName: descriptor groups carry the entity prefix,
            // and all markers share the single localized "more" group.
            this.CollectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
        }

        public ICollectionView CollectionView { get; }

        public ObservableCollection<IAttributeOption> AttributeList { get; }

        public bool IsReadOnly { get; set; }

        public IAttributeOption SelectedColumn
        {
            get
            {
                return this.selectedColumn;
            }

            set
            {
                // There is no equality check, so Changed and the property notification run even
                // when the value does not change. Changed fires before the notification.
                this.selectedColumn = value;
                this.Changed.Fire();
                this.Notify(() => this.SelectedColumn);
            }
        }

        public IAttributeDescriptor SelectedAttribute
        {
            get
            {
                // Null when nothing is selected or when the selection is a marker or the blank
                // option.
                return (this.selectedColumn as AttributeOption)?.Descriptor;
            }
        }

        public void SetSelectedAttribute(Type factoryEntityType, AttributeDefinition attributeDefinition)
        {
            // A match needs both the same attribute and the same ForType, so one attribute used on
            // two entity types gives two separate options.
            IAttributeOption option = this.AttributeList.OfType<AttributeOption>().FirstOrDefault(
                    x =>
                        Equals(x.Descriptor.Attribute, attributeDefinition) &&
                        x.Descriptor.ForType == factoryEntityType);
            if (option == null)
            {
                // The fallback descriptor is resolved through the mapper for primarySearchType,
                // not for factoryEntityType.
                var descriptor = this.GetDescriptorForDefinition(attributeDefinition);
                if (descriptor != null)
                {
                    option = this.CreateAttributeOption(descriptor);
                    this.AttributeList.Add(option);
                }
            }

            // If no descriptor could be built, option is still null here and the selection is
            // cleared.
            this.SelectedColumn = option;
        }

        public void SelectionChanged(IAttributeOption attributeOption)
        {
            // Only a marker needs extra work; for any other option the method returns without
            // changing anything.
            if (!(attributeOption is MoreMarker marker))
            {
                return;
            }

            // Null when the chooser dialog was not closed successfully, and the current selection
            // is then kept.
            var descriptor = marker.GetAttributeDescriptor();
            if (descriptor == null)
            {
                return;
            }

            // Uses the same two-key match as SetSelectedAttribute, so picking a field that is
            // already listed selects the existing entry instead of adding a duplicate.
            var existing =
                this.AttributeList.OfType<AttributeOption>()
                    .Where(x => x.Descriptor.Attribute.Equals(descriptor.Attribute) && x.Descriptor.ForType == descriptor.ForType)
                    .FirstOrDefault();
            if (existing == null)
            {
                var option = this.CreateAttributeOption(descriptor);
                this.AttributeList.Add(option);
                this.SelectedColumn = option;
            }
            else
            {
                this.SelectedColumn = existing;
            }
        }

        private IAttributeDescriptor GetDescriptorForDefinition(AttributeDefinition def)
        {
            var mapper = this.itemPropertyMapperFactory.Get(this.primarySearchType);
            return ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper).GetAttributeDescriptorForAttributeDefinition(def);
        }

        private IAttributeOption CreateAttributeOption(IAttributeDescriptor descriptor)
        {
            // FirstOrDefault can return null when ForType is not among the entity types.
            // AttributeOption only reads the name when ForType differs from primarySearchType.
            return new AttributeOption(descriptor, this.primarySearchType, this.entityTypes.FirstOrDefault(x => x.EntityType == descriptor.ForType));
        }

        private sealed class AttributeOption : IAttributeOption
        {
            private readonly string prefix;

            public AttributeOption(IAttributeDescriptor descriptor, Type primarySearchType, EntityTypeWithName entityTypeWithName)
            {
                this.Descriptor = descriptor;
                // For an entity named Order and a descriptor labelled City, Label becomes "Order:
                // City". For the primary type the prefix stays null, and string concatenation
                // treats null as empty, so the descriptor's own texts appear unchanged.
                if (descriptor.ForType != primarySearchType)
                {
                    this.prefix = entityTypeWithName.Name + ": ";
                }
            }

            public IAttributeDescriptor Descriptor { get; }

            public string Label
            {
                get
                {
                    return this.prefix + this.Descriptor.Label;
                }
            }

            public string GroupName
            {
                get
                {
                    return this.prefix + this.Descriptor.GroupName;
                }
            }

            public string StringId
            {
                get
                {
                    return this.prefix + this.Descriptor.StringId;
                }
            }
        }

        /// <summary>
        /// List entry that stands for a whole entity type; selecting it lets the user pick one of
        /// that type's fields.
        /// </summary>
        private sealed class MoreMarker : IAttributeOption
        {
            private readonly EntityTypeWithName type;

            private readonly IHierarchyAvailabilityRuleProvider hierarchyAvailabilityRuleProvider;

            public MoreMarker(EntityTypeWithName type, IHierarchyAvailabilityRuleProvider hierarchyAvailabilityRuleProvider)
            {
                this.type = type;
                this.hierarchyAvailabilityRuleProvider = hierarchyAvailabilityRuleProvider;
            }

            public string Label
            {
                get
                {
                    return this.type.Name + "...";
                }
            }

            public string GroupName
            {
                get
                {
                    return Language.GetLang("LANG_MORE");
                }
            }

            public string StringId
            {
                get
                {
                    return string.Empty;
                }
            }

            public IAttributeDescriptor GetAttributeDescriptor()
            {
                // The chooser is limited to this marker's entity type and to descriptors whose
                // Attribute is a DbAttributeDefinition. The result is read as soon as Publish
                // returns.
                var request = new RequestSelectSingleAttributeDialog(this.type.EntityType, attributeDescriptor => attributeDescriptor.Attribute is DbAttributeDefinition, Language.GetLang("LANG_CHOOSE_FIELD"), this.hierarchyAvailabilityRuleProvider);
                Messenger.GlobalMessenger.Publish(request);
                if (request.WasDialogClosedSuccessfully)
                {
                    return request.SelectedAttribute;
                }

                return null;
            }
        }

        /// <summary>
        /// Blank entry whose texts are all empty; SelectedAttribute returns null while it is
        /// selected.
        /// </summary>
        private sealed class EmptyAttributeOption : IAttributeOption
        {
            public string Label => string.Empty;

            public string GroupName => string.Empty;

            public string StringId => string.Empty;
        }
    }
}
