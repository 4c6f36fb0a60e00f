/*
 * Lets the user choose several room group types for a report button in a multi-select dialog
 * without a dropdown, and stores them as the button's command result. Execute sets up a name
 * column, a flat list with name search and the current selection, then shows the dialog. Its
 * callback wraps the chosen types under the "ChooseZoneType" key. GetCurrentButtonValue returns
 * attached type objects when they are present; otherwise it queries types by the stored names and
 * writes them back to the button.
 */
namespace Desktop.Reports.Commands
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;

  using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
  using Desktop.Common.DynGui.GuiElements;
  using Desktop.Reports.ButtonValues;

  using Domain;

  using Frontend.Controls.WPF.GridListView.Builders;

  using Infrastructure.Extensions;
  using Infrastructure.ORM;
  using Infrastructure.ORM.Filter;

  using Languages;

  public class ChooseRoomGroupTypeCommand : DialogCommandBase<RoomGroupType>
  {
    private readonly MultiSelectDialogFactory<RoomGroupType, MultiSelectDialogConfiguration<RoomGroupType>>
      dialogFactory;

    private readonly ButtonValueFactory buttonValueFactory;

    private readonly IDbItemBuilderFactory builderFactory;

    public ChooseRoomGroupTypeCommand(
      MultiSelectDialogFactory<RoomGroupType, MultiSelectDialogConfiguration<RoomGroupType>> dialogFactory,
      ButtonValueFactory buttonValueFactory,
      IDbItemBuilderFactory builderFactory)
    {
      this.dialogFactory = dialogFactory;
      this.buttonValueFactory = buttonValueFactory;
      this.builderFactory = builderFactory;
    }

    public override void Execute(object parameter)
    {
      var button = parameter as GuiElementButton;
      if (button == null)
      {
        return;
      }

      // The same name expression and column setup serve both the right-side list and the flat list
      // selector.
      Expression<Func<RoomGroupType, object>> renderName = roomGroupType => roomGroupType.Name;
      var columnsConfiguration =
        new Action<IColumnBuilder<RoomGroupType>>(
          columnBuilder => columnBuilder.SetDefaultColumn(roomGroupType => roomGroupType.Name));

      // Flat list search keeps types whose name contains the typed term.
      DbFilter SearchFilter(string searchTerm)
      {
        return DbFilter.For<RoomGroupType>(
          f => f.Where(roomGroupType => roomGroupType.Name).Contains(searchTerm));
      }

      var configuration =
        new MultiSelectConfigurationBuilder<RoomGroupType>(
          Language.GetLang("LANG_SELECT_ROOM_GROUP_TYPE"),
          selectedRoomGroupTypes =>
            {
              // Whatever set the dialog returns, including an empty one, becomes the button's new
              // value.
              var buttonValue =
                this.buttonValueFactory.GetButtonValue("ChooseZoneType", selectedRoomGroupTypes);
              button.SetCommandResult(buttonValue);
            },
          this.GetCurrentButtonValue(button),
          new RightSideConfiguration<RoomGroupType>(columnsConfiguration, renderName))
          .WithFlatListSelector(
            new FlatListSelectorConfiguration<RoomGroupType>(
              columnsConfiguration,
              SearchFilter,
              renderName)).Build();

      this.dialogFactory.ConfigureAndDisplayDialog(configuration);
    }

    protected override IEnumerable<RoomGroupType> GetCurrentButtonValue(GuiElementButton button)
    {
      var buttonValue = button.Value as RoomGroupTypeButtonValue;
      // Type objects already on the button are returned directly, without a database query.
      if (buttonValue?.RoomGroupTypes != null)
      {
        return buttonValue.RoomGroupTypes;
      }

      if (buttonValue == null || buttonValue.RoomGroupTypesAsString.IsNullOrEmpty())
      {
        return Enumerable.Empty<RoomGroupType>();
      }

      // The stored string is turned by CommandUtils.CreateDbFilterValue into a value for an In
      // filter; an empty result means no types are selected and the button stays unchanged.
      var dbFilterValue = CommandUtils.CreateDbFilterValue(buttonValue.RoomGroupTypesAsString);

      if (dbFilterValue.IsNullOrEmpty())
      {
        return Enumerable.Empty<RoomGroupType>();
      }

      // Loads every type whose name appears in the filter value; names with no matching type are
      // simply absent from the result.
      var roomGroupTypes =
        this.builderFactory.Get<RoomGroupType>().GetItems(
          DbFilter.For<RoomGroupType>(f => f.Where(x => x.Name).In(dbFilterValue))).ToList();

      var roomGroupTypesButtonValue = this.buttonValueFactory.GetButtonValue("ChooseZoneType", roomGroupTypes);
      button.SetCommandResult(roomGroupTypesButtonValue);

      return roomGroupTypes;
    }
  }
}
