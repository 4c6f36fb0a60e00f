/*
 * Lets the user pick one room function structure level for a report button through a dropdown
 * dialog, and stores the pick as the button's command result. Execute lists a placeholder level
 * first, then every level from the item cache, and preselects the button's current level. Its
 * callback turns the chosen level into a button value under "ChooseRoomFunctionStructureDepth".
 * GetCurrentButtonValue resolves the current level from an attached object or from a stored
 * position number, and in the number case it writes the found level back to the button.
 */
namespace Desktop.Reports.Commands
{
  using System.Collections.Generic;
  using System.Linq;

  using Desktop.Common.DynGui.GuiElements;
  using Desktop.Reports.ButtonValues;

  using Domain;

  using Infrastructure.Extensions;

  using Languages;
  using IItemCache = Domain.Services.IItemCache;

  public class ChooseRoomFunctionStructureLevelCommand : DialogCommandBase<RoomFunctionStructureName>
  {
    /// <summary>
    /// Position given to the placeholder level; the dialog callback identifies "no selection" by
    /// this position, not by name.
    /// </summary>
    private const int NoSelectionPosition = -1;

    public ChooseRoomFunctionStructureLevelCommand(
      Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogFactory
        <RoomFunctionStructureName,
          Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogConfiguration
            <RoomFunctionStructureName>> dialogFactory,
      ButtonValueFactory buttonValueFactory,
      IItemCache itemCache)
    {
      this.dialogFactory = dialogFactory;
      this.buttonValueFactory = buttonValueFactory;
      this.itemCache = itemCache;
    }

    public override void Execute(object parameter)
    {
      var button = parameter as GuiElementButton;
      if (button == null)
      {
        return;
      }

      // Placeholder with an empty name, shown first in the dropdown so the user can clear the
      // level.
      var functionStructureLevelNoSelection = new RoomFunctionStructureName
      {
        Position = NoSelectionPosition,
        Name = string.Empty
      };

      IList<RoomFunctionStructureName> list = new List<RoomFunctionStructureName> { functionStructureLevelNoSelection };
      // Every cached level is offered after the placeholder, in the order the cache returns them.
      list.AddRange(this.itemCache.Items<RoomFunctionStructureName>());

      var currentFunctionStructureLevel = this.GetCurrentButtonValue(button).ToList();
      // Only the first current level is preselected; with none, the dialog opens with nothing
      // chosen.
      var currentItem = currentFunctionStructureLevel.Any() ? currentFunctionStructureLevel.First() : null;

      var configuration =
        new Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogConfigurationBuilder<
          RoomFunctionStructureName>(
          Language.GetLang("LANG_SELECT_LEVEL"),
          selectedFunctionStructureLevel =>
            {
              IEnumerable<RoomFunctionStructureName> selectedValue;

              // Choosing the placeholder stores an empty sequence instead of a level with position
              // -1.
              if (selectedFunctionStructureLevel.Position == NoSelectionPosition)
              {
                selectedValue = Enumerable.Empty<RoomFunctionStructureName>();
              }
              else
              {
                selectedValue = new List<RoomFunctionStructureName> { selectedFunctionStructureLevel };
              }

              // The key matches the one GetCurrentButtonValue uses when it resolves a stored
              // position.
              var buttonValue =
                this.buttonValueFactory.GetButtonValue("ChooseRoomFunctionStructureDepth", selectedValue);
              button.SetCommandResult(buttonValue);
            },
          Language.GetLang("LANG_FUNCTIONSTRUCTURE"),
          list,
          currentItem,
          "Name").Build();

      this.dialogFactory.ConfigureAndDisplayDialog(configuration);
    }

    protected override IEnumerable<RoomFunctionStructureName> GetCurrentButtonValue(GuiElementButton button)
    {
      var buttonValue = button.Value as RoomFunctionStructureLevelButtonValue;
      // A level object already on the button wins over its string form.
      if (buttonValue?.RoomFunctionStructureName != null)
      {
        return new List<RoomFunctionStructureName> { buttonValue.RoomFunctionStructureName };
      }

      if (buttonValue == null || buttonValue.RoomFunctionStructureNameAsString.IsNullOrEmpty())
      {
        return Enumerable.Empty<RoomFunctionStructureName>();
      }

      // The stored string must be an integer position: "3" selects the cached level whose Position
      // is 3, while "abc" returns empty and leaves the button unchanged.
      if (!int.TryParse(buttonValue.RoomFunctionStructureNameAsString, out var selectedPosition))
      {
        return Enumerable.Empty<RoomFunctionStructureName>();
      }

      // Every cached level with that position is kept; if none match, the list is empty but is
      // still written back to the button.
      var filteredRoomFunctionStructureLevel =
        this.itemCache.Items<RoomFunctionStructureName>().Where(fsl => fsl.Position == selectedPosition).ToList();

      var functionStructureLevelButtonValue = this.buttonValueFactory.GetButtonValue(
        "ChooseRoomFunctionStructureDepth",
        filteredRoomFunctionStructureLevel);

      button.SetCommandResult(functionStructureLevelButtonValue);

      return filteredRoomFunctionStructureLevel;
    }

    private readonly
      Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogFactory
      <RoomFunctionStructureName,
        Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown.DropDownSelectionDialogConfiguration
        <RoomFunctionStructureName>> dialogFactory;

    private readonly IItemCache itemCache;
    private readonly ButtonValueFactory buttonValueFactory;
  }
}
