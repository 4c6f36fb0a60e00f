/*
 * Models one condition group in the filter tree: its own conditions, held in a
 * FilterGroupViewModel, plus any number of nested containers of the same type, each one level
 * deeper. GetDbFilterFactory turns the tree into nested CompositeDbFilterFactory objects, and
 * SetDbFilterFactory turns such a tree back into containers. Edits travel upward: changes to the
 * group's conditions or to any subgroup run ChangeAndOr, which refreshes the labels and fires
 * Change for the parent. Remove hands this container to its parent, which then drops it. The
 * parent sets IsLast and IsOnlyGroup, and these only drive visibility.
 */
using Desktop.Common.Filter.Views;
using Domain.Services.Filter;
using Infrastructure.Notification;
using Infrastructure.ORM.Property.Mapper;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Desktop.Common.Filter.ViewModels
{
    public class FilterGroupContainerViewModel : ViewModelBase<FilterGroupContainerView>
  {
    private readonly ISearchColumnDefinitionBuilder builder;
    private readonly IItemPropertyMapper searchTypePropertyMapper;
    /// <summary>
    /// Nesting depth is 0 for root groups and the parent's level + 1 for each subgroup; it sets
    /// BackgroundColor.
    /// </summary>
    private readonly int level;
    private readonly IList<EntityTypeWithName> entityTypes;
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
    private readonly ValueSelectorFactory valueSelectorFactory;
    private string groupLabel;
    private bool isLast;
    private bool isOnlyGroup;
    private bool isReadOnly;

    public WeakEvent<FilterGroupContainerViewModel> Remove { get; set; } = new WeakEvent<FilterGroupContainerViewModel>();

    public WeakEvent Change { get; set; } = new WeakEvent();

    public FilterGroupContainerViewModel(
      ISearchColumnDefinitionBuilder builder,
      IItemPropertyMapper searchTypePropertyMapper,
      int level,
      string defaultGroupLabel,
      IList<EntityTypeWithName> entityTypes,
      IItemPropertyMapperFactory itemPropertyMapperFactory,
      ValueSelectorFactory valueSelectorFactory)
      : base(new FilterGroupContainerView())
    {
      this.builder = builder;
      this.searchTypePropertyMapper = searchTypePropertyMapper;
      this.level = level;
      this.GroupLabel = defaultGroupLabel;
      this.entityTypes = entityTypes;
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
      this.valueSelectorFactory = valueSelectorFactory;
      this.View.AddNew += new Action(this.OnAddNew);
      this.View.Remove += new Action(this.OnRemove);
      // Wiring PartAdded and Changed here is what lets condition edits update Header and reach the
      // parent through Change.
      this.Group = new FilterGroupViewModel(searchTypePropertyMapper, entityTypes, builder, itemPropertyMapperFactory, this.valueSelectorFactory);
      this.Group.PartAdded += new Action(this.OnPartAdded);
      this.Group.Changed += new Action(this.ChangeAndOr);
      this.SubGroups = new List<FilterGroupContainerViewModel>();
    }

    public bool IsReadOnly
    {
      get => this.isReadOnly;
      set
      {
        this.isReadOnly = value;
        this.Notify<bool>(() => this.IsReadOnly);
        // The flag is pushed into the conditions and then recursively down every subgroup.
        this.Group.IsReadOnly = this.isReadOnly;
        this.SubGroups.ForEach<FilterGroupContainerViewModel>(sg => sg.IsReadOnly = this.isReadOnly);
      }
    }

    public Type ForType => this.searchTypePropertyMapper.TargetType;

    public FilterGroupViewModel Group { get; private set; }

    public IList<FilterGroupContainerViewModel> SubGroups { get; private set; }

    /// <summary>
    /// One hex digit repeated three times gives a grey that darkens with depth: level 0 gives 15 -
    /// 1 = 14, which is "E", so "#EEE", and level 1 gives "#DDD".
    /// </summary>
    public string BackgroundColor => "#{0}{0}{0}".FormatWith((15 - (this.level + 1)).ToString("X"));

    public string AndOrDescription => !this.Group.IsAndGroup ? Language.GetLang("LANG_OR") : Language.GetLang("LANG_AND");

    public bool IsLast
    {
      get => this.isLast;
      set
      {
        this.isLast = value;
        this.Notify<Visibility>(() => this.AndOrVisibility);
      }
    }

    public bool IsOnlyGroup
    {
      get => this.isOnlyGroup;
      set
      {
        this.isOnlyGroup = value;
        this.Notify<bool>(() => this.IsOnlyGroup);
        this.Notify<Visibility>(() => this.RemoveVisibility);
      }
    }

    /// <summary>
    /// The joiner label follows a group, so the last sibling shows none.
    /// </summary>
    public Visibility AndOrVisibility => !this.isLast ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Hidden rather than Collapsed keeps the button's space in the layout while it is not shown.
    /// </summary>
    public Visibility RemoveVisibility => !this.IsOnlyGroup ? Visibility.Visible : Visibility.Hidden;

    public string GroupLabel
    {
      get => this.groupLabel;
      set
      {
        this.groupLabel = value;
        this.Notify<string>(() => this.GroupLabel);
        // AddLabel is built from GroupLabel, so bindings to it are refreshed as well.
        this.Notify<string>(() => this.AddLabel);
        this.Notify<string>(() => this.Header);
      }
    }

    public string AddLabel => string.Format(Language.GetLang("LANG_FILTER_ADD_SUBCONDITION_TO"), this.GroupLabel);

    public string Header
    {
      get
      {
        // Only condition rows with a selected attribute are counted, so blank rows are left out;
        // with subgroups the text becomes, for example, 2 plus the conditions text, then a comma,
        // 1 and the subgroups text.
        string header = this.Group.FilterParts.Count<FilterViewModel>(x => x.AttributeVM.SelectedAttribute != null).ToString() + " " + Language.GetLang("LANG_FILTER_CONDITION_OR_CONDITIONS");
        if (this.SubGroups.Any<FilterGroupContainerViewModel>())
          header = header + ", " + this.SubGroups.Count + " " + Language.GetLang("LANG_FILTER_SUBGROUP_OR_SUBGROUPS");
        return header;
      }
    }

    public bool IsValid
    {
      get
      {
        // With no subgroups, All is true, so only this group's own conditions decide; otherwise
        // every subgroup must be valid at every depth.
        if (!this.Group.IsValid)
          return false;
        return this.SubGroups.All<FilterGroupContainerViewModel>(sg => sg.IsValid);
      }
    }

    public IFilterFactory GetDbFilterFactory(Type filterEntityType)
    {
      // The result holds this group's own conditions first, then one composite per subgroup, all
      // joined by the group's AND/OR choice; this shape is what SetDbFilterFactory reads back.
      IFilterFactory dbFilterFactory = this.Group.GetDbFilterFactory(filterEntityType);
      IEnumerable<IFilterFactory> source = this.SubGroups.Select<FilterGroupContainerViewModel, IFilterFactory>(x => x.GetDbFilterFactory(filterEntityType));
      return new CompositeDbFilterFactory(new List<IFilterFactory>()
      {
        dbFilterFactory
      }.Concat<IFilterFactory>(source).ToList<IFilterFactory>(), this.Group.IsAndGroup);
    }

    public void SetDbFilterFactory(CompositeDbFilterFactory factory)
    {
      // The group's own conditions are taken from the first child composite whose children are all
      // DbFilterFactory instances; if none matches, the current conditions are left as they are.
      IFilterFactory groupFactory = factory.SubFactories.FirstOrDefault<IFilterFactory>(x => (x as CompositeDbFilterFactory).SubFactories.All<IFilterFactory>(y => y is DbFilterFactory));
      if (groupFactory != null)
        this.Group.SetDbFilterFactory(groupFactory as CompositeDbFilterFactory);
      // Every other composite child becomes a subgroup, which is rebuilt recursively before it is
      // attached; children that are not composites are skipped by OfType.
      foreach (CompositeDbFilterFactory subFactory in factory.SubFactories.OfType<CompositeDbFilterFactory>().Where<CompositeDbFilterFactory>(x => x != groupFactory))
      {
        // Subgroup labels extend the parent's label: if this label is L and two subgroups exist,
        // the new one is L-3.
        FilterGroupContainerViewModel groupContainer = new FilterGroupContainerViewModel(this.builder, this.searchTypePropertyMapper, this.level + 1, this.GroupLabel + "-" + (this.SubGroups.Count + 1).ToString(), this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory);
        groupContainer.SetDbFilterFactory(subFactory);
        this.AddGroup(groupContainer);
      }
    }

    private void OnAddNew()
    {
      FilterGroupContainerViewModel groupContainer = new FilterGroupContainerViewModel(this.builder, this.searchTypePropertyMapper, this.level + 1, this.GroupLabel + "-" + (this.SubGroups.Count + 1).ToString(), this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory);
      this.AddGroup(groupContainer);
    }

    private void AddGroup(FilterGroupContainerViewModel groupContainer)
    {
      // Subgroup removal and subgroup edits both come back here, and ChangeAndOr passes edits
      // further up.
      groupContainer.Remove += new Action<FilterGroupContainerViewModel>(this.RemoveSubGroup);
      groupContainer.Change += new Action(this.ChangeAndOr);
      this.SubGroups = this.SubGroups.Concat<FilterGroupContainerViewModel>(new List<FilterGroupContainerViewModel>()
      {
        groupContainer
      }).ToList<FilterGroupContainerViewModel>();
      this.SubGroups.ForEach<FilterGroupContainerViewModel>(sg => sg.IsLast = sg == this.SubGroups.Last<FilterGroupContainerViewModel>());
      // Subgroups always show their remove button, even when there is only one; only root groups
      // get IsOnlyGroup set to true, by their parent.
      this.SubGroups.ForEach<FilterGroupContainerViewModel>(sg => sg.IsOnlyGroup = false);
      this.Notify<IList<FilterGroupContainerViewModel>>(() => this.SubGroups);
      this.Notify<string>(() => this.Header);
      // Change bubbles up so the root rebuilds the preview for the new subgroup.
      this.Change.Fire();
    }

    private void RemoveSubGroup(FilterGroupContainerViewModel subGroup)
    {
      this.SubGroups = this.SubGroups.Where<FilterGroupContainerViewModel>(x => x != subGroup).ToList<FilterGroupContainerViewModel>();
      if (this.SubGroups.Any<FilterGroupContainerViewModel>())
      {
        this.SubGroups.ForEach<FilterGroupContainerViewModel>(sg => sg.IsLast = sg == this.SubGroups.Last<FilterGroupContainerViewModel>());
        this.SubGroups.ForEach<FilterGroupContainerViewModel>(sg => sg.IsOnlyGroup = false);
      }
      this.Notify<IList<FilterGroupContainerViewModel>>(() => this.SubGroups);
      this.Notify<string>(() => this.Header);
      this.Change.Fire();
    }

    private void OnRemove()
    {
      // Change fires after Remove, so the parent, which keeps its subscription, reacts once this
      // container is gone from its list; for root groups this rebuilds the preview, because
      // RemoveRootGroup does not raise Change itself.
      this.Remove.Fire(this);
      this.Change.Fire();
    }

    private void OnPartAdded()
    {
      // A new condition row can change the count shown in Header.
      this.Notify<string>(() => this.Header);
      this.Change.Fire();
    }

    /// <summary>
    /// Handles the group's Changed event and the subgroups' Change events; the joiner text and
    /// Header may both have changed before the change moves up the tree.
    /// </summary>
    private void ChangeAndOr()
    {
      this.Notify<string>(() => this.AndOrDescription);
      this.Notify<string>(() => this.Header);
      this.Change.Fire();
    }
  }
}
