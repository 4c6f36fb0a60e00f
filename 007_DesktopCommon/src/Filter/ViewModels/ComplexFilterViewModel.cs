/*
 * Combines a list of top-level condition groups into one filter, joined by a single AND/OR choice,
 * and builds or reloads the composite filter factory for that tree. The constructor starts with
 * one empty root group. The view's add and joiner events, and each group's Remove and Change
 * events, lead into AddGroup, RemoveRootGroup and ChangeAndOr. ChangeAndOr is where the preview is
 * rebuilt and Change is raised, and edits at any depth reach it through the groups' Change events.
 * SetDbFilterFactory reverses GetDbFilterFactory by turning each child of the outer composite into
 * one root group.
 */
using Desktop.Common.Filter.ViewModels.Preview;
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
    public class ComplexFilterViewModel : ViewModelBase<ComplexFilterView>
  {
    private readonly ISearchColumnDefinitionBuilder definitionBuilder;
    private readonly IList<EntityTypeWithName> entityTypes;
    private readonly IItemPropertyMapper searchTypePropertyMapper;
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
    private readonly ValueSelectorFactory valueSelectorFactory;
    private bool isReadOnly;
    /// <summary>
    /// Joiner between root groups, where true means AND; it starts as AND and changes only through
    /// ChangeAndOr.
    /// </summary>
    private bool isAndGroup = true;

    public WeakEvent Change { get; set; } = new WeakEvent();

    public ComplexFilterViewModel(
      IList<EntityTypeWithName> entityTypes,
      IItemPropertyMapper searchTypePropertyMapper,
      ISearchColumnDefinitionBuilder definitionBuilder,
      IItemPropertyMapperFactory itemPropertyMapperFactory,
      ValueSelectorFactory valueSelectorFactory)
      : base(new ComplexFilterView())
    {
      this.definitionBuilder = definitionBuilder;
      this.entityTypes = entityTypes;
      this.searchTypePropertyMapper = searchTypePropertyMapper;
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
      this.valueSelectorFactory = valueSelectorFactory;
      this.View.AddNew += new Action(this.AddNewRootGroup);
      this.View.IsAndGroup += new Action<bool>(this.ChangeAndOr);
      this.Groups = new List<FilterGroupContainerViewModel>();
      // AddGroup does not read Preview, so the first root group can be added before the preview is
      // built over it.
      this.AddNewRootGroup();
      this.Preview = new ComplexFilterPreviewViewModel(this);
    }

    public ComplexFilterPreviewViewModel Preview { get; set; }

    public string Title => Language.GetLang("LANG_FILTER_COMPLEX");

    public bool IsReadOnly
    {
      get => this.isReadOnly;
      set
      {
        this.isReadOnly = value;
        this.Notify<bool>(() => this.IsReadOnly);
        // Each root group passes the flag on to its own conditions and subgroups.
        this.Groups.ForEach<FilterGroupContainerViewModel>(g => g.IsReadOnly = value);
      }
    }

    public IList<FilterGroupContainerViewModel> Groups { get; private set; }

    public string AndOrDescription => !this.isAndGroup ? Language.GetLang("LANG_OR") : Language.GetLang("LANG_AND");

    /// <summary>
    /// The joiner label only appears between groups, so it is collapsed when there are zero or one
    /// groups.
    /// </summary>
    public Visibility AndOrVisibility => this.Groups.Count <= 1 ? Visibility.Collapsed : Visibility.Visible;

    /// <summary>
    /// Any() is needed because All() is true on an empty list; with groups present, every group and
    /// all of its nested subgroups must validate.
    /// </summary>
    public bool IsValid => this.Groups.Any<FilterGroupContainerViewModel>() && this.Groups.All<FilterGroupContainerViewModel>(g => g.IsValid);

    /// <summary>
    /// Each root group yields its own composite, and these are wrapped in one outer composite
    /// joined by isAndGroup; for example, two groups under OR give a composite of those two with
    /// false.
    /// </summary>
    public IFilterFactory GetDbFilterFactory(Type filterEntityType) => new CompositeDbFilterFactory(this.Groups.Select<FilterGroupContainerViewModel, IFilterFactory>(x => x.GetDbFilterFactory(filterEntityType)).ToList<IFilterFactory>(), this.isAndGroup);

    public void Clear()
    {
      this.Groups.Clear();
      // One fresh empty group is added so the editor restarts with a single blank condition group.
      this.AddNewRootGroup();
    }

    public void SetDbFilterFactory(IFilterFactory factory)
    {
      // The cast throws if the factory is not a CompositeDbFilterFactory.
      CompositeDbFilterFactory subFactory = (CompositeDbFilterFactory) factory;
      // A composite whose children are all DbFilterFactory instances is wrapped in one AND
      // composite, so the loop below treats it as a single root group.
      if (subFactory.SubFactories.All<IFilterFactory>(x => x is DbFilterFactory))
        subFactory = new CompositeDbFilterFactory(new List<IFilterFactory>()
        {
          subFactory
        }, true);
      // Rebuilding starts from an empty list, so the labels below number the loaded groups 1, 2
      // and so on.
      this.Groups.Clear();
      foreach (IFilterFactory groupFactory in subFactory.SubFactories)
      {
        FilterGroupContainerViewModel rootViewModel = new FilterGroupContainerViewModel(this.definitionBuilder, this.searchTypePropertyMapper, 0, string.Format(Language.GetLang("LANG_FILTER_CONDITION_LABEL"), this.Groups.Count + 1), this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory);
        // The group rebuilds its own conditions and nested subgroups from its composite before it
        // is attached here.
        rootViewModel.SetDbFilterFactory(groupFactory as CompositeDbFilterFactory);
        this.AddGroup(rootViewModel);
      }
      // The joiner is set after the groups are rebuilt, so the preview it creates shows the
      // loaded groups and joiner, and Change reports the loaded filter.
      this.ChangeAndOr(subFactory.IsAndGroup);
    }

    private void AddNewRootGroup()
    {
      // The label uses Groups.Count + 1, so with two groups already present the new one is
      // numbered 3.
      FilterGroupContainerViewModel rootViewModel = new FilterGroupContainerViewModel(this.definitionBuilder, this.searchTypePropertyMapper, 0, string.Format(Language.GetLang("LANG_FILTER_CONDITION_LABEL"), this.Groups.Count + 1), this.entityTypes, this.itemPropertyMapperFactory, this.valueSelectorFactory);
      this.AddGroup(rootViewModel);
    }

    private void AddGroup(FilterGroupContainerViewModel rootViewModel)
    {
      // Remove lets the group's own remove button take it out of the list. Change reruns
      // ChangeAndOr with the current joiner, which is how edits inside a group rebuild the preview
      // and raise Change.
      rootViewModel.Remove += new Action<FilterGroupContainerViewModel>(this.RemoveRootGroup);
      rootViewModel.Change += new Action(() => this.ChangeAndOr(this.isAndGroup));
      this.Groups = this.Groups.Concat<FilterGroupContainerViewModel>(new List<FilterGroupContainerViewModel>()
      {
        rootViewModel
      }).ToList<FilterGroupContainerViewModel>();
      // Only the last group hides its trailing joiner, and a lone group hides its remove button,
      // so both flags are recomputed for every group after each add.
      this.Groups.ForEach<FilterGroupContainerViewModel>(g => g.IsLast = g == this.Groups.Last<FilterGroupContainerViewModel>());
      this.Groups.ForEach<FilterGroupContainerViewModel>(g => g.IsOnlyGroup = this.Groups.Count == 1);
      this.Notify<IList<FilterGroupContainerViewModel>>(() => this.Groups);
      this.Notify<Visibility>(() => this.AndOrVisibility);
    }

    private void RemoveRootGroup(FilterGroupContainerViewModel rootGroup)
    {
      // Removal matches by reference, and the flags are then recomputed as in AddGroup; if the
      // list ends up empty, the ForEach calls run no lambda, so Last is never evaluated.
      this.Groups = this.Groups.Where<FilterGroupContainerViewModel>(x => x != rootGroup).ToList<FilterGroupContainerViewModel>();
      this.Groups.ForEach<FilterGroupContainerViewModel>(g => g.IsLast = g == this.Groups.Last<FilterGroupContainerViewModel>());
      this.Groups.ForEach<FilterGroupContainerViewModel>(g => g.IsOnlyGroup = this.Groups.Count == 1);
      this.Notify<IList<FilterGroupContainerViewModel>>(() => this.Groups);
      this.Notify<Visibility>(() => this.AndOrVisibility);
    }

    private void ChangeAndOr(bool value)
    {
      this.isAndGroup = value;
      this.View.SetAndOr(value);
      this.Notify<string>(() => this.AndOrDescription);
      // A new preview is created on every call, not updated, and is built from this view model, so
      // it reflects the current groups and joiner.
      this.Preview = new ComplexFilterPreviewViewModel(this);
      this.Notify<ComplexFilterPreviewViewModel>(() => this.Preview);
      // Change is fired last, after the preview has been replaced.
      this.Change.Fire();
    }
  }
}
