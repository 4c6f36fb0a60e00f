/*
 * Keeps an ordered list of filter rows for items of type TItem, joined by one AND/OR switch, and
 * converts it to and from a CompositeDbFilterFactory. Every row gets the search-editor column
 * descriptors of TItem and is wired up in AddPart, so its AddNew, Remove and Changed events reach
 * OnAddNew, OnRemove and this group's Changed. After each add or remove, the IsLast and
 * IsOnlyLevelInGroup flags of all rows are computed again. The group starts with one empty row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Desktop.Common;
using Desktop.Common.Filter.Views;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Filter.ViewModels
{
	public class FilterGroupViewModel<TItem> : ViewModelBase<FilterGroupView>
    where TItem : DbParametricItem, new()
	{
		private bool isReadOnly;
		public WeakEvent PartAdded = new WeakEvent();
		public WeakEvent Changed = new WeakEvent();

		private IList<FilterLevelViewModel> filterParts = new List<FilterLevelViewModel>();

		public FilterGroupViewModel (FilterGroupView view)
			: base(view)
		{
			// Set directly rather than through OnAndOrChanged, so construction fires no Changed
			// and does not call View.SetAndOr.
			IsAndGroup = true;
			View.IsAndGroup += OnAndOrChanged;
			OnAddNew();
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				isReadOnly = value;
				Notify(() => IsReadOnly);
				filterParts.ForEach(fp =>
				{
					fp.IsReadOnly = isReadOnly;
				});
			}
		}

		public IList<FilterLevelViewModel> FilterParts { get { return filterParts; } }

		public bool IsAndGroup { get; private set; }

		public string AndOrDescription { get { return IsAndGroup ? Language.GetLang("LANG_AND") : Language.GetLang("LANG_OR"); } }

		public Visibility AndOrVisibility { get { return FilterParts.Count > 1 ? Visibility.Visible : Visibility.Collapsed; } }

		public bool IsValid
		{
			// An empty group counts as invalid, and one invalid row, for example one of three,
			// makes the whole group invalid.
			get { return filterParts.Any() && filterParts.All(fp => fp.IsValid); }
		}

		public void OnChanged ()
		{
			Changed.Fire();
		}

		public IFilterFactory GetDbFilterFactory (Type filterEntityType)
		{
			// OfType drops any null factory, so the composite holds one sub-factory for each row
			// that produced one, combined with the current AND/OR mode.
			return new CompositeDbFilterFactory(filterParts.Select(x => x.GetDbFilterFactory(filterEntityType)).OfType<IFilterFactory>().ToList(), IsAndGroup);
		}

        public void SetDbFilterFactory(CompositeDbFilterFactory factory)
        {
            // Replaces the current rows with one row per sub-factory. The AND/OR mode is applied
            // first, which also pushes it to the view and fires Changed.
            filterParts.Clear();
            var allAttributeDescriptors = new ItemPropertyMapperSearchColumnBuilder(ItemPropertyMapperFactory.Create<TItem>()).GetAllAttributeDescriptorsForSearchEditor().ToList();
            OnAndOrChanged(factory.IsAndGroup);
            foreach (IFilterFactory filterFactory in factory.SubFactories)
            {
                FilterLevelViewModel filterPart = new FilterLevelViewModel(new FilterLevelView(), allAttributeDescriptors);
                filterPart.SetDbFilterFactory(filterFactory as DbFilterFactory);
                AddPart(filterPart);
            }
            // With no sub-factories, one empty row is added so the group never shows zero rows.
            if (factory.SubFactories.Any())
                return;
            FilterLevelViewModel emptyPart = new FilterLevelViewModel(new FilterLevelView(), allAttributeDescriptors);
            AddPart(emptyPart);
        }

        private void AddPart (FilterLevelViewModel filterPart)
		{
			filterPart.AddNew += OnAddNew;
			filterPart.Remove += OnRemove;
			filterPart.Changed += OnChanged;
			// A new list is built instead of adding in place, so FilterParts returns a different
			// instance after each change.
			filterParts = filterParts.Concat(new List<FilterLevelViewModel>() { filterPart }).ToList();
			// The new part is appended, so it is the only one flagged IsLast. IsOnlyLevelInGroup
			// is true for every row only when exactly one row exists.
			filterParts.ForEach(fp => fp.IsLast = fp == filterPart);
			filterParts.ForEach(fp => fp.IsOnlyLevelInGroup = filterParts.Count == 1);
			Notify(() => FilterParts);
			Notify(() => AndOrVisibility);
			PartAdded.Fire();
		}

		private void OnAddNew ()
		{
			var allAttributeDescriptors = new ItemPropertyMapperSearchColumnBuilder(ItemPropertyMapperFactory.Create<TItem>()).GetAllAttributeDescriptorsForSearchEditor().ToList();
			AddPart(new FilterLevelViewModel(new FilterLevelView(), allAttributeDescriptors));
		}

		private void OnRemove (FilterLevelViewModel element)
		{
			filterParts = filterParts.Where(x => x != element).ToList();
			// On an empty list the lambda never runs, so Last() is not reached. Otherwise only the
			// final remaining row gets IsLast.
			filterParts.ForEach(x => x.IsLast = x == filterParts.Last());
			filterParts.ForEach(fp => fp.IsOnlyLevelInGroup = filterParts.Count == 1);
			Notify(() => FilterParts);
			Notify(() => AndOrVisibility);
			Changed.Fire();
		}

		/// <summary>
		/// Handles both the view's AND/OR toggle and restored factories: stores the mode, echoes it
		/// to the view, refreshes the label and fires Changed.
		/// </summary>
		private void OnAndOrChanged (bool value)
		{
			IsAndGroup = value;
			View.SetAndOr(value);
			Notify(() => AndOrDescription);
			Changed.Fire();
		}
	}
}
