/*
 * Holds one group of filter rows joined by a single AND/OR choice and converts the group to and
 * from a composite database filter factory. The constructor starts with one blank row. Each row's
 * add, remove and change events are wired to AddPart, OnRemove and OnChanged, which keep the
 * IsLast and IsOnlyLevelInGroup flags and the AND/OR visibility in step with the row count. Both
 * the view's toggle and SetDbFilterFactory go through OnAndOrChanged. SetDbFilterFactory rebuilds
 * the rows from a saved factory and keeps the descriptors it built, so rows added later offer the
 * same attributes.
 */
namespace Desktop.Common.Filter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using Desktop.Common.Filter.Views;

    using Domain.Services.Filter;

    using Frontend.WPF.ViewModel;

    using Infrastructure.Extensions;
    using Infrastructure.Notification;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Property.Mapper;

    using Languages;

    public class FilterGroupViewModel : ViewModelBase<FilterGroupView>
    {
        private readonly IItemPropertyMapper searchTypePropertyMapper;

        private readonly IList<EntityTypeWithName> entityTypes;

        private readonly ISearchColumnDefinitionBuilder definitionBuilder;

        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        private readonly ValueSelectorFactory valueSelectorFactory;

        /// <summary>
        /// Null until SetDbFilterFactory runs; while it is null, OnAddNew falls back to the default
        /// columns.
        /// </summary>
        private IEnumerable<IAttributeDescriptor> attributes;

        private bool isReadOnly;

        public WeakEvent PartAdded { get; set; } = new WeakEvent();

        public WeakEvent Changed { get; set; } = new WeakEvent();

        public FilterGroupViewModel(IItemPropertyMapper searchTypePropertyMapper, IList<EntityTypeWithName> entityTypes, ISearchColumnDefinitionBuilder definitionBuilder, IItemPropertyMapperFactory itemPropertyMapperFactory, ValueSelectorFactory valueSelectorFactory)
            : base(new FilterGroupView())
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.valueSelectorFactory = valueSelectorFactory;
            this.FilterParts = new ObservableCollection<FilterViewModel>();
            this.searchTypePropertyMapper = searchTypePropertyMapper;
            this.entityTypes = entityTypes;
            this.definitionBuilder = definitionBuilder;
            // A new group starts as AND.
            this.IsAndGroup = true;
            this.View.IsAndGroup += this.OnAndOrChanged;
            // Must come after the fields are assigned, because OnAddNew uses the definition
            // builder and the mapper; this way the group never starts empty.
            this.OnAddNew();
        }

        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }

            set
            {
                this.isReadOnly = value;
                this.Notify(() => this.IsReadOnly);
                // Pushes the flag to each row present when it is set.
                this.FilterParts.ForEach(fp => fp.IsReadOnly = this.isReadOnly);
            }
        }

        public ObservableCollection<FilterViewModel> FilterParts { get; }

        public bool IsAndGroup { get; private set; }

        public string AndOrDescription => this.IsAndGroup ? Language.GetLang("LANG_AND") : Language.GetLang("LANG_OR");

        /// <summary>
        /// The AND/OR label is shown only when there are at least two rows to join.
        /// </summary>
        public Visibility AndOrVisibility => this.FilterParts.Count > 1 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// An empty group counts as invalid, as does any group with an invalid row.
        /// </summary>
        public bool IsValid => this.FilterParts.Any() && this.FilterParts.All(fp => fp.IsValid);

        public void OnChanged()
        {
            this.Changed.Fire();
        }

        public IFilterFactory GetDbFilterFactory(Type filterEntityType)
        {
            return
                new CompositeDbFilterFactory(
                    this.FilterParts.Select(x => x.GetDbFilterFactory(filterEntityType)).OfType<IFilterFactory>().ToList(),
                    this.IsAndGroup);
        }

        public void SetDbFilterFactory(CompositeDbFilterFactory factory)
        {
            // The old rows are discarded before the rows are rebuilt.
            this.FilterParts.Clear();
            // Only DbFilterFactory sub-factories for the search target type; sub-factories of any
            // other kind are ignored throughout.
            var directMatches =
                factory.SubFactories.OfType<DbFilterFactory>()
                    .Where(f => f.EntityType == this.searchTypePropertyMapper.TargetType)
                    .ToList();

            var otherMatches =
                factory.SubFactories.OfType<DbFilterFactory>().ToList();

            var descriptors =
                this.definitionBuilder.GetDefaultSearchColumnDefinitions(searchTypePropertyMapper.TargetType, directMatches.Select(x => x.Attribute)).ToList();
            foreach (var otherTypes in
                otherMatches.Where(sub => sub.EntityType != this.searchTypePropertyMapper.TargetType)
                    .GroupBy(sub => sub.EntityType, sub => sub.Attribute)
                    .Select(otherTypes => otherTypes))
            {
                var attributes =
                    this.definitionBuilder.GetAttributeDescriptors(otherTypes.Key, otherTypes).ToList();
                descriptors.AddRange(attributes);
            }

            this.attributes = descriptors;

            // Applied before the rows are built; it also fires Changed.
            this.OnAndOrChanged(factory.IsAndGroup);


            var asList = this.attributes.Select(x => x.Attribute).AsList();

            foreach (var sub in otherMatches)
            {
                var filterPart = new FilterViewModel(this.attributes, this.searchTypePropertyMapper.TargetType, this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory);
                // A sub-factory whose attribute has no descriptor still gets a row, but that row
                // stays unset.
                if (asList.Contains(sub.Attribute))
                {
                    filterPart.SetDbFilterFactory(sub);
                }

                this.AddPart(filterPart);
            }

            // Keeps at least one row when the factory held no usable sub-factories.
            if (!otherMatches.Any())
            {
                var filterPart = new FilterViewModel(this.attributes, this.searchTypePropertyMapper.TargetType, this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory);
                this.AddPart(filterPart);
            }
        }

        private void AddPart(FilterViewModel filterPart)
        {
            filterPart.AddNew += this.OnAddNew;
            filterPart.Remove += this.OnRemove;
            filterPart.Changed += this.OnChanged;
            this.FilterParts.Add(filterPart);
            // Rows are appended, so the new row is the only one marked last.
            this.FilterParts.ForEach(fp => fp.IsLast = ReferenceEquals(fp, filterPart));
            // For example, with one row it is marked as the only level; adding a second row clears
            // that flag on both.
            this.FilterParts.ForEach(fp => fp.IsOnlyLevelInGroup = this.FilterParts.Count == 1);
            this.Notify(() => this.AndOrVisibility);
            this.PartAdded.Fire();
        }

        private void OnAddNew()
        {
            // Reuses the descriptors from the last SetDbFilterFactory call, or otherwise the
            // default columns with no extra attributes.
            var descriptors = this.attributes ?? this.definitionBuilder.GetDefaultSearchColumnDefinitions(this.searchTypePropertyMapper.TargetType, Enumerable.Empty<AttributeDefinition>());
            this.AddPart(new FilterViewModel(descriptors, this.searchTypePropertyMapper.TargetType, this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory));
        }

        private void OnRemove(FilterViewModel element)
        {
            this.FilterParts.Remove(element);
            // The lambda runs only while rows remain, so Last() is never called on an empty
            // collection.
            this.FilterParts.ForEach(x => x.IsLast = ReferenceEquals(x, this.FilterParts.Last()));
            this.FilterParts.ForEach(fp => fp.IsOnlyLevelInGroup = this.FilterParts.Count == 1);
            if (!this.FilterParts.Any())
            {
                // Removing the last row replaces it with a fresh one, and AddPart sets that row's
                // flags again.
                this.OnAddNew();
            }

            this.Notify(() => this.AndOrVisibility);
            this.Changed.Fire();
        }

        private void OnAndOrChanged(bool value)
        {
            this.IsAndGroup = value;
            // Also pushes the value back to the view, so a value loaded by SetDbFilterFactory
            // shows up in the toggle.
            this.View.SetAndOr(value);
            this.Notify(() => this.AndOrDescription);
            this.Changed.Fire();
        }
    }
}
