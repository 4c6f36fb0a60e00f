/*
 * Holds the top-level filter condition groups edited in a ComplexFilterView, joined by one shared
 * AND/OR switch, and converts them to and from a CompositeDbFilterFactory. The view's AddNew and
 * IsAndGroup events add a group or flip the switch, and each group's Remove and Change events
 * remove it or re-raise this model's Change. AddGroup and RemoveRootGroup replace the Groups list
 * and then reset every group's IsLast and IsOnlyGroup flags. The constructor and Clear both leave
 * exactly one empty group.
 */
namespace Desktop.Common.Filter.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Windows;

	using Desktop.Common.Filter.Views;

	using Domain.Services.Filter;

	using Frontend.WPF.ViewModel;

	using Infrastructure.Notification;
	using Infrastructure.ORM;

	using Language = Torvoza.Galtenix.Language.Language;

	public class ComplexFilterViewModel<TItem> : ViewModelBase<ComplexFilterView>
		where TItem : DbParametricItem, new()
	{
		public WeakEvent Change = new WeakEvent();

		private bool isAndGroup = true;

		private bool isReadOnly;

		public ComplexFilterViewModel(ComplexFilterView view)
			: base(view)
		{
			this.View.AddNew += this.AddNewRootGroup;
			this.View.IsAndGroup += this.ChangeAndOr;

			this.Groups = new List<FilterGroupContainerViewModel<TItem>>();

			this.AddNewRootGroup();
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

				// Reaches only the groups present now; AddGroup does not set IsReadOnly on groups
				// added later.
				this.Groups.ForEach(g => g.IsReadOnly = value);
			}
		}

		public IList<FilterGroupContainerViewModel<TItem>> Groups { get; private set; }

		public string AndOrDescription
		{
			get
			{
				return this.isAndGroup ? Language.GetLang("LANG_AND") : Language.GetLang("LANG_OR");
			}
		}

		public Visibility AndOrVisibility
		{
			get
			{
				return this.Groups.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool IsValid
		{
			get
			{
				// Needs at least one group, so removing the last group makes the filter invalid.
				return this.Groups.Any() && this.Groups.All(g => g.IsValid);
			}
		}

		public IFilterFactory GetDbFilterFactory(Type filterEntityType)
		{
			return new CompositeDbFilterFactory(
				this.Groups.Select(x => x.GetDbFilterFactory(filterEntityType)).ToList(),
				this.isAndGroup);
		}

		public void Clear()
		{
			this.Groups.Clear();
			this.AddNewRootGroup();
		}

		public void SetDbFilterFactory(IFilterFactory factory)
		{
			// The cast throws InvalidCastException for any other factory type.
			var composite = (CompositeDbFilterFactory)factory;

			// A composite made only of plain DbFilterFactory items is one group, so it is wrapped
			// as the single child of an AND composite; the loop then builds one group. All is true
			// on an empty list, so an empty composite is wrapped too.
			if (composite.SubFactories.All(x => x is DbFilterFactory))
			{
				composite = new CompositeDbFilterFactory(
					new List<IFilterFactory> { composite }, 
					true);
			}

			this.Groups.Clear();
			foreach (var subFactory in composite.SubFactories)
			{
				var newGroup = new FilterGroupContainerViewModel<TItem>(
									new FilterGroupContainerView(),
									0,
									string.Format(Language.GetLang("LANG_FILTER_CONDITION_LABEL"), this.Groups.Count() + 1));
				newGroup.SetDbFilterFactory(subFactory as CompositeDbFilterFactory);
				this.AddGroup(newGroup);
			}

			// Set after the groups are rebuilt, so the Change it fires reports the loaded groups.
			this.ChangeAndOr(composite.IsAndGroup);
		}

		private void AddNewRootGroup()
		{
			var newGroup = new FilterGroupContainerViewModel<TItem>(
										new FilterGroupContainerView(),
										0,
										string.Format(Language.GetLang("LANG_FILTER_CONDITION_LABEL"), this.Groups.Count() + 1));
			this.AddGroup(newGroup);
		}

		private void AddGroup(FilterGroupContainerViewModel<TItem> rootViewModel)
		{
			rootViewModel.Remove += this.RemoveRootGroup;
			// Re-applies the current AND/OR value, so a change in any group fires this model's
			// Change.
			rootViewModel.Change += () => this.ChangeAndOr(this.isAndGroup);

			// Builds a new list instead of adding in place, so the Groups notification carries a
			// new instance.
			this.Groups = this.Groups.Concat(new List<FilterGroupContainerViewModel<TItem>> { rootViewModel }).ToList();

			this.Groups.ForEach(g => g.IsLast = g == this.Groups.Last());

			this.Groups.ForEach(g => g.IsOnlyGroup = this.Groups.Count == 1);

			this.Notify(() => this.Groups);
			this.Notify(() => this.AndOrVisibility);
		}

		private void RemoveRootGroup(FilterGroupContainerViewModel<TItem> rootGroup)
		{
			this.Groups = this.Groups.Where(x => x != rootGroup).ToList();

			// On an empty list ForEach runs nothing, so Last() is never called on it.
			this.Groups.ForEach(g => g.IsLast = g == this.Groups.Last());
			this.Groups.ForEach(g => g.IsOnlyGroup = this.Groups.Count == 1);

			this.Notify(() => this.Groups);
			this.Notify(() => this.AndOrVisibility);
		}

		private void ChangeAndOr(bool value)
		{
			this.isAndGroup = value;
			this.View.SetAndOr(value);
			this.Notify(() => this.AndOrDescription);
			this.Change.Fire();
		}
	}
}
