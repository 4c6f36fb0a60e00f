/*
 * Lets the user choose several room groups for a report button in a multi-select dialog, where a
 * dropdown of group types narrows the groups on offer. Execute loads all group types, preselects
 * the type of the first current group, and configures name columns, a flat list with name search,
 * and a filter that restricts groups to the type chosen in the dropdown. The selection callback
 * stores the chosen groups under the "ChooseZones" key. GetCurrentButtonValue rebuilds the current
 * groups from stored group names and a group type name when no group objects are attached, and
 * writes them back to the button.
 */
namespace Desktop.Reports.Commands
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;

  using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
  using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
  using Desktop.Common.DynGui.GuiElements;
  using Desktop.Reports.ButtonValues;

  using Domain;

  using Frontend.Controls.WPF.GridListView.Builders;

  using Infrastructure.Extensions;
  using Infrastructure.ORM;
  using Infrastructure.ORM.Attribute;
  using Infrastructure.ORM.Property.Mapper;

  using Languages;

  public class ChooseRoomGroupCommand : DialogCommandBase<RoomGroup>
  {
    private readonly MultiSelectDropdownDialogFactory<RoomGroup, RoomGroupType> factory;
    private readonly ButtonValueFactory buttonValueFactory;
    private readonly IDbItemBuilderFactory builderFactory;
    private readonly IItemPropertyMapperFactory propertyMapperFactory;

    public ChooseRoomGroupCommand(
      MultiSelectDropdownDialogFactory<RoomGroup, RoomGroupType> factory,
      ButtonValueFactory buttonValueFactory,
      IDbItemBuilderFactory builderFactory,
      IItemPropertyMapperFactory propertyMapperFactory)
    {
      this.factory = factory;
      this.buttonValueFactory = buttonValueFactory;
      this.builderFactory = builderFactory;
      this.propertyMapperFactory = propertyMapperFactory;
    }

    public override void Execute(object parameter)
    {
      var button = parameter as GuiElementButton;
      if (button == null)
      {
        return;
      }

      // Every room group type is loaded to fill the dropdown.
      var allGroupTypes = this.builderFactory.Get<RoomGroupType>().Get();
      // Resolves the database property for each group's type id and passes it to
      // AlwaysLoadAttributes in the dialog configuration.
      var alwaysLoadAttributes = new List<DbAttributeDefinition>
                                   {
                                     this.propertyMapperFactory.Get<RoomGroup>().GetDbProperty(
                                       roomGroup => roomGroup.GroupType.Id)
                                   };

      // The same column setup, showing the group name as the default column, is shared by the
      // right-side list and the flat list selector.
      var columnBuilderCallBack = new Action<IColumnBuilder<RoomGroup>>(
        columnBuilder => columnBuilder.SetDefaultColumn(roomGroup => roomGroup.Name));

      Expression<Func<RoomGroup, object>> renderNameExpressionForFlatList = roomGroup => roomGroup.Name;

      // Search in the flat list matches room groups whose name contains the typed term.
      DbFilter SearchFilter(string searchTerm)
      {
        return DbFilter.For<RoomGroup>(
          p => p.Where(roomGroup => roomGroup.Name).Contains(searchTerm));
      }

      RoomGroupType selectedType = null;
      var currentGroups = this.GetCurrentButtonValue(button).ToList();
      // The dropdown starts on the type of the first current group; any other types in the current
      // selection are not reflected, and with no groups the dropdown starts empty.
      if (currentGroups.Any())
      {
        selectedType = currentGroups.First().GroupType;
      }

      var configuration =
        new MultiSelectDropdownConfigurationBuilder<RoomGroup, RoomGroupType>(
          Language.GetLang("LANG_SELECT_ROOM_GROUP"),
          selectedRoomGroups =>
            {
              // Whatever set of groups the dialog returns, including an empty one, becomes the
              // button's new value.
              var buttonValue = this.buttonValueFactory.GetButtonValue("ChooseZones", selectedRoomGroups);
              button.SetCommandResult(buttonValue);
            },
          currentGroups,
          new RightSideConfiguration<RoomGroup>(columnBuilderCallBack, renderNameExpressionForFlatList))
          .WithDropdown(Language.GetLang("LANG_ZONE_TYPE"), allGroupTypes, selectedType, "Name", ContextFilterFunc)
          .AlwaysLoadAttributes(alwaysLoadAttributes)
          .WithFlatListSelector(
            new FlatListSelectorConfiguration<RoomGroup>(
              columnBuilderCallBack,
              SearchFilter,
              renderNameExpressionForFlatList)).Build();

      this.factory.ConfigureAndDisplayDialog(configuration);
    }

    protected override IEnumerable<RoomGroup> GetCurrentButtonValue(GuiElementButton button)
    {
      var buttonValue = button.Value as RoomGroupButtonValue;
      // Group objects already on the button win; the string form is consulted only when none are
      // set.
      if (buttonValue?.RoomGroups != null)
      {
        return buttonValue.RoomGroups;
      }

      if (buttonValue == null || buttonValue.RoomGroupsAsString.IsNullOrEmpty())
      {
        return Enumerable.Empty<RoomGroup>();
      }

      // Both the group names and the type name must be present, otherwise no groups are returned
      // and the button is left unchanged.
      var groupsDbFilterValue = CommandUtils.CreateDbFilterValue(buttonValue.RoomGroupsAsString);

      if (groupsDbFilterValue.IsNullOrEmpty())
      {
        return Enumerable.Empty<RoomGroup>();
      }

      var groupTypeDbFilterValue = CommandUtils.ParseValue(buttonValue.RoomGroupTypeAsString);
      if (groupTypeDbFilterValue.IsNullOrEmpty())
      {
        return Enumerable.Empty<RoomGroup>();
      }

      // Selects groups whose name is in the stored list and whose type name equals the stored
      // type, and includes GroupType, which Execute reads from the first group.
      var roomGroups = this.builderFactory.Get<RoomGroup>().Filter(
          DbFilter.For<RoomGroup>(f => f.Where(x => x.Name).In(groupsDbFilterValue)
            .And(x => x.GroupType.Name).IsEqualTo(groupTypeDbFilterValue)))
        .Including(x => x.GroupType).Get().ToList();

      var roomGroupsButtonValue = this.buttonValueFactory.GetButtonValue("ChooseZones", roomGroups);
      button.SetCommandResult(roomGroupsButtonValue);

      return roomGroups;
    }

    /// <summary>
    /// Maps the dropdown selection to a filter on the group type id; the selection must be a
    /// RoomGroupType, because the cast throws otherwise.
    /// </summary>
    private static Func<object, DbFilter> ContextFilterFunc
    {
      get
      {
        return dropdownSelection => DbFilter.For<RoomGroup>(
          f => f.Where(roomGroup => roomGroup.GroupType.Id).IsEqualTo(((RoomGroupType)dropdownSelection).Id));
      }
    }
  }
}
