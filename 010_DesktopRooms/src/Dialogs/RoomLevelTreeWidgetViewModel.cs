/*
 * Builds the tree of room levels shown in a tree-view widget. ReloadItems loads room levels with
 * their number and child-count attributes and then works in one of two modes. Either it keeps only
 * the current project's levels under a single root named after that project, or it groups levels
 * by project id with one root per project. In both modes parentless levels sit directly under the
 * root, and deeper levels are found by matching ParentId, ordered by Number. The finished items
 * replace Source and the instance is returned so callers can chain.
 */
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.Dialogs
{
  public class RoomLevelTreeWidgetViewModel : TreeViewWidgetViewModel
  {
    private readonly RoomLevelMapper mapper;
    private readonly ISqlExecuter executer;
    private readonly IProjectService projectService;
    private readonly IItemPropertyMapper<RoomLevel> roomLevelPropertyMapper;

    public RoomLevelTreeWidgetViewModel(ISqlExecuter executer, IProjectService projectService, IItemPropertyMapper<RoomLevel> roomLevelPropertyMapper, bool includeOtherProjects) : 
      base(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), Frontend.Controls.WPF.TreeView.UseVirtualization.No, true)
    {
      this.executer = executer;
      this.projectService = projectService;
      this.roomLevelPropertyMapper = roomLevelPropertyMapper;
      mapper = new RoomLevelMapper();
      // Read by ReloadItems on each call, so changing it takes effect on the next reload.
      IncludeOtherProjects = includeOtherProjects;
    }

    public bool IncludeOtherProjects { get; set; }

    public RoomLevelTreeWidgetViewModel ReloadItems()
    {
      var allItems = new List<ITreeItemViewModel>();
      DbItemBuilder<RoomLevel> roomLevelBuilder = new DbItemBuilder<RoomLevel>(mapper, executer);
      // The child-count attribute is looked up by id and cast explicitly; the cast throws if the
      // mapper returns a different attribute type.
      DbSelectAttributeDefinition roomLevelChildes = (DbSelectAttributeDefinition)roomLevelPropertyMapper.GetPropertyRecursiveById(RoomLevelMapper.ChildRoomLevelCount);
      // No project filter is passed to the query; both branches below narrow or group the loaded
      // list in memory.
      var list = roomLevelBuilder.GetItems(new List<IAttributeDefinition>()
      {
          roomLevelPropertyMapper.GetDbProperty(rl => rl.Number),
          roomLevelChildes
      });

      
      if (!IncludeOtherProjects)
      {
        var currentProject = projectService.GetCurrentProjectEntity();
        // Materialized once so the root and child lambdas below all filter the same in-memory
        // list.
        var roomLevelsInProject = list.Where(l => l.ProjectId == currentProject.Id).AsList();

        var treeItems = Frontend.Controls.WPF.TreeView.RootTreeItemViewModel.Create(
          currentProject.Name, childrenFunc: () =>
          {
            // Parentless levels become the first tier; their search ignores case under the current
            // culture.
            return roomLevelsInProject.Where(i => !i.ParentId.HasValue)
                .ToTreeView()
                .WithLabel(level => level.NameAndNumber)
                .SearchBy((x, term) => x.NameAndNumber.Contains(term, StringComparison.CurrentCultureIgnoreCase))
                .RecursiveChildren(level =>
                {
                  // Children are the levels whose ParentId equals this level's Id, sorted by
                  // Number; for example, children numbered 2 and 1 show as 1 then 2. Their search
                  // uses plain Contains, which is case-sensitive.
                  return roomLevelsInProject.Where(item => item.ParentId == level.Id)
                        .OrderBy(x => x.Number)
                        .ToTreeView(child => new BaseTreeItemViewModel<RoomLevel>(child, new BaseTreeViewItemView(), false))
                        .WithLabel(x => x.NameAndNumber)
                        .SearchBy((x, term) => x.NameAndNumber.Contains(term));
                });
          });

        allItems.AddRange(treeItems.AsList());
      }
      else
      {
        // One root per distinct ProjectId; levels from projects 1, 1 and 3 yield two roots.
        foreach (var roomLevelsInProject in list.GroupBy(l => l.ProjectId))
        {
          // The name is null when the project service finds no project for this id.
          ProjectEntity rootItem = new ProjectEntity() { Id = roomLevelsInProject.Key, Name = projectService.GetProjectEntityById(roomLevelsInProject.Key)?.Name };
          // True only for the current project's root; it is passed as the third constructor
          // argument of that root's tree item.
          bool fading = (projectService.GetCurrentProjectEntity().Id == rootItem.Id);

          var treeView = new List<ITreeItemViewModel<object>> { new BaseTreeItemViewModel<object>(rootItem, new BaseTreeViewItemView(), fading) }
                .WithLabel(s => rootItem.Name)
                .Children(s =>
                    roomLevelsInProject.Where(i => !i.ParentId.HasValue)
                      .ToTreeView()
                      .WithLabel(level => level.NameAndNumber)
                      .SearchBy((x, term) => x.NameAndNumber.Contains(term, StringComparison.CurrentCultureIgnoreCase))
                      .RecursiveChildren(level =>
                      {
                        return roomLevelsInProject.Where(item => item.ParentId == level.Id)
                              .OrderBy(x => x.Number)
                              .ToTreeView(child => new BaseTreeItemViewModel<RoomLevel>(child, new BaseTreeViewItemView(), false))
                              .WithLabel(x => x.NameAndNumber)
                              .SearchBy((x, term) => x.NameAndNumber.Contains(term));
                      }
                    ));

          allItems.AddRange(treeView.AsList());
        }
      }

      // Replaces any previously built items rather than appending to them.
      Source = allItems;
      return this;
    }
  }
}
