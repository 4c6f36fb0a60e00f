/*
 * Lets the user pick at most one room data view filter for a report button through a dropdown
 * dialog, and stores the choice as the button's command result. Execute lists a blank placeholder
 * first, then the manager's filters, and preselects the button's current filter. It gives the
 * dialog a callback that turns the pick into a button value under the "ChooseRfpView" key.
 * GetCurrentButtonValue reads the current filter from a resolved object or from a stored name; in
 * the name case it looks the filter up and writes the result back to the button.
 */
namespace Desktop.Reports.Commands
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Desktop.Common.DynGui.GuiElements;
  using Desktop.Common.Filter;
  using Desktop.Reports.ButtonValues;

  using Domain;

  using Infrastructure.Extensions;

  using Languages;
  using IRoomRdsViewFilterManager = Domain.IRoomRdsViewFilterManager;

  public class ChooseRoomDataViewFilterCommand : DialogCommandBase<IViewFilter>
  {
    /// <summary>
    /// Name of the placeholder entry that stands for "no filter"; the dialog callback recognises
    /// the placeholder by comparing names against this value.
    /// </summary>
    private const string NoSelectionName = "";

    public ChooseRoomDataViewFilterCommand(
      Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogFactory
        <IViewFilter, Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogConfiguration
          <IViewFilter>> dialogFactory,
      ButtonValueFactory buttonValueFactory,
      Lazy<IRoomRdsViewFilterManager> roomRdsViewFilterManager)
    {
      this.buttonValueFactory = buttonValueFactory;
      this.roomRdsViewFilterManager = roomRdsViewFilterManager;
      this.dialogFactory = dialogFactory;
    }

    public override void Execute(object parameter)
    {
      var button = parameter as GuiElementButton;
      if (button == null)
      {
        return;
      }

      // Placeholder put first in the list so the user can clear the selection; it has no elements
      // and both flags are false.
      var viewFilterRooms = new RdsViewFilter(
        NoSelectionName,
        Enumerable.Empty<RdsViewFilterElement>(),
        false,
        false);

      IList<IViewFilter> list = new List<IViewFilter> { viewFilterRooms };
      // The lazy manager is only resolved here, on the first execution, not when the command is
      // constructed.
      list.AddRange(this.roomRdsViewFilterManager.Value.ViewFilters.ToList());

      var currentViewFilter = this.GetCurrentButtonValue(button).ToList();
      // Only the first current filter is preselected; with no current value the dialog opens with
      // nothing chosen.
      var currentItem = currentViewFilter.Any() ? currentViewFilter.First() : null;

      var configuration =
        new Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogConfigurationBuilder<
          IViewFilter>(
          Language.GetLang("LANG_SELECT_ROOM_DATA_VIEW_FILTER"),
          selectedViewFilter =>
            {
              IEnumerable<IViewFilter> selectedValue;

              // Picking the placeholder yields an empty sequence, so the button value records no
              // filter rather than the placeholder itself.
              if (selectedViewFilter.Name == NoSelectionName)
              {
                selectedValue = Enumerable.Empty<IViewFilter>();
              }
              else
              {
                selectedValue = new List<IViewFilter> { selectedViewFilter };
              }

              // The same key is used when GetCurrentButtonValue resolves a stored name, so both
              // paths build their button value the same way.
              var buttonValue = this.buttonValueFactory.GetButtonValue("ChooseRfpView", selectedValue);
              button.SetCommandResult(buttonValue);
            },
          Language.GetLang("LANG_VIEW_FILTER"),
          list,
          currentItem,
          "Name").Build();

      this.dialogFactory.ConfigureAndDisplayDialog(configuration);
    }

    protected override IEnumerable<IViewFilter> GetCurrentButtonValue(GuiElementButton button)
    {
      var buttonValue = button.Value as RoomDataViewFilterButtonValue;
      // A filter object already on the button takes precedence; the string form is consulted only
      // when no object is set.
      if (buttonValue?.RoomDataViewFilter != null)
      {
        return new List<IViewFilter> { buttonValue.RoomDataViewFilter };
      }

      if (buttonValue == null || buttonValue.RoomDataViewFilterAsString.IsNullOrEmpty())
      {
        return Enumerable.Empty<IViewFilter>();
      }

      // The stored string passes through CommandUtils.ParseValue before being used as a filter
      // name; an empty result means no selection.
      var viewFilterName = CommandUtils.ParseValue(buttonValue.RoomDataViewFilterAsString);
      if (viewFilterName.IsNullOrEmpty())
      {
        return Enumerable.Empty<IViewFilter>();
      }

      var rdsViewFilters =
        this.roomRdsViewFilterManager.Value.ViewFilters.ToList().Cast<IViewFilter>().ToList();

      // Matching is by exact name, so the result holds every filter with that name, or none; an
      // empty result is still written back to the button.
      var filteredRdsViewFilters = rdsViewFilters.Where(vf => vf.Name == viewFilterName).ToList();
      var buttonValueForFilterView =
        this.buttonValueFactory.GetButtonValue("ChooseRfpView", filteredRdsViewFilters);
      button.SetCommandResult(buttonValueForFilterView);

      return filteredRdsViewFilters;
    }

    private readonly
      Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogFactory
      <IViewFilter,
        Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogConfiguration
        <IViewFilter>> dialogFactory;

    private readonly ButtonValueFactory buttonValueFactory;
    private readonly Lazy<IRoomRdsViewFilterManager> roomRdsViewFilterManager;
  }
}
