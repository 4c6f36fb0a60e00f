/*
 * Holds one flat group of filter conditions joined by a single AND or OR choice. Each condition is
 * built from the shared entity types and column definition builder. The group starts in AND mode
 * with one blank condition, and conditions add or drop themselves through their events. After each
 * add or remove, the group re-marks which condition is last and whether one stands alone, then
 * fires Changed. GetDbFilterFactory and SetDbFilterFactory convert between the conditions and one
 * composite factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.Views;
using Desktop.Common.Search;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Windows;
using Infrastructure.ORM;

namespace Desktop.Common.Filter.ViewModels
{
    public class FilterGroupEntityViewModel<TItem> : ViewModelBase<FilterGroupView> where TItem : DbParametricItem, new()
    {
        private readonly IList<EntityTypeViewModel> entityTypes;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        private bool isReadOnly;

        public WeakEvent Changed = new WeakEvent();

        public FilterGroupEntityViewModel(FilterGroupView view, IList<EntityTypeViewModel> entityTypes, ISearchColumnDefinitionBuilder definitionBuilder) : base(view)
        {
            this.entityTypes = entityTypes;
            this.definitionBuilder = definitionBuilder;

            IsAndGroup = true;
            View.IsAndGroup += OnAndOrChanged;

            // Works here because the filterParts field initializer runs before this body, so a new
            // group always starts with one blank condition.
            OnAddNew();
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                Notify(() => IsReadOnly);

                filterParts.ForEach(fp => fp.IsReadOnly = isReadOnly);
            }
        }

        /// <summary>
        /// Replaced by a fresh list on each add or remove, so FilterParts notifications carry a new
        /// reference.
        /// </summary>
        private IList<FilterLevelEntityViewModel> filterParts = new List<FilterLevelEntityViewModel>();

        public IList<FilterLevelEntityViewModel> FilterParts
        {
            get { return filterParts; }
        }

        public bool IsAndGroup { get; private set; }

        public string AndOrDescription
        {
            get { return IsAndGroup ? Language.GetLang("LANG_AND") : Language.GetLang("LANG_OR"); }
        }

        public Visibility AndOrVisibility
        {
            get { return FilterParts.Count > 1 ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsValid
        {
            // An empty group is invalid, since All alone returns true for no items.
            get { return filterParts.Any() && filterParts.All(fp => fp.IsValid); }
        }

        public void OnChanged()
        {
            Changed.Fire();
        }

        public IFilterFactory GetDbFilterFactory(Type filterEntityType)
        {
            // OfType drops null results, so conditions that yield no factory are left out of the
            // composite.
            var filterParts = FilterParts.Select(x => x.GetDbFilterFactory(filterEntityType)).OfType<IFilterFactory>().ToList();
            return new CompositeDbFilterFactory(filterParts, IsAndGroup);
        }

        public void SetDbFilterFactory(CompositeDbFilterFactory factory, Type filterEntityType)
        {
            this.filterParts.Clear();

            // Applies the stored AND/OR choice first; this also updates the view and fires
            // Changed.
            OnAndOrChanged(factory.IsAndGroup);

            foreach (var subFactory in factory.SubFactories)
            {
                var filterPart = new FilterLevelEntityViewModel(new FilterLevelEntityView(), entityTypes, definitionBuilder);
                filterPart.SetDbFilterFactory(subFactory as DbFilterFactory, filterEntityType);
                AddPart(filterPart);
            }

            // A factory with no children still leaves one blank condition, so the group is not
            // left empty.
            if (!factory.SubFactories.Any())
            {
                var filterPart = new FilterLevelEntityViewModel(new FilterLevelEntityView(), entityTypes, definitionBuilder);
                AddPart(filterPart);
            }
        }

        private void AddPart(FilterLevelEntityViewModel filterPart)
        {
            filterPart.AddNew += OnAddNew;
            filterPart.Remove += OnRemove;
            filterPart.Changed += OnChanged;
            filterParts = filterParts.Concat(new List<FilterLevelEntityViewModel> { filterPart }).ToList();
            // Only the part just added is marked last. IsOnlyLevelInGroup is true only while the
            // list holds exactly one part.
            filterParts.ForEach(fp => fp.Level.IsLast = fp == filterPart);
            filterParts.ForEach(fp => fp.Level.IsOnlyLevelInGroup = filterParts.Count == 1);
            Notify(() => FilterParts);
            Notify(() => AndOrVisibility);

            Changed.Fire();
        }

        private void OnAddNew()
        {
            AddPart(new FilterLevelEntityViewModel(new FilterLevelEntityView(), entityTypes, definitionBuilder));
        }

        private void OnRemove(FilterLevelEntityViewModel element)
        {
            filterParts = filterParts.Where(x => x != element).ToList();
            // The remaining last part takes over the last flag; with no parts left, nothing is
            // marked.
            filterParts.ForEach(fp => fp.Level.IsLast = fp == filterParts.Last());
            filterParts.ForEach(fp => fp.Level.IsOnlyLevelInGroup = filterParts.Count == 1);
            Notify(() => FilterParts);
            Notify(() => AndOrVisibility);

            Changed.Fire();
        }

        private void OnAndOrChanged(bool value)
        {
            IsAndGroup = value;
            // Runs for the view's own toggle and for SetDbFilterFactory alike, keeping the view's
            // control in step with IsAndGroup.
            View.SetAndOr(value);
            Notify(() => AndOrDescription);

            Changed.Fire();
        }
    }
}
