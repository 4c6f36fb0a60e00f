/*
 * Shows a checkbox dialog that lists the room data flags held in the RDS window cache, and stores
 * the ticked flags on the button as a "ChooseRFPFlag" value. Each cached flag becomes a view model
 * whose Id is the flag number and which carries the flag's name and position; the list is sorted
 * by position. The pre-selection comes from the button's FlagButtonValue. Either its resolved
 * Flags are used, or a comma-separated string of flag numbers is matched against the cache and
 * written back to the button as a new value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Domain.DynGui;
using Infrastructure.Extensions;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomDataFlagCommand : DialogCommandBase<MultiCheckboxSelectionViewModel>
    {
        private readonly MultiCheckboxFactory<Room> multiCheckboxFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IWindowCacheProvider cacheProvider;

        public ChooseRoomDataFlagCommand(MultiCheckboxFactory<Room> multiCheckboxFactory, ButtonValueFactory buttonValueFactory, IWindowCacheProvider cacheProvider)
        {
            this.multiCheckboxFactory = multiCheckboxFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.cacheProvider = cacheProvider;
        }

        public override void Execute(object parameter)
        {
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // The flag list is rebuilt from the current cache each time the command runs.
            var flags = GetAllFlags(cacheProvider.RdsWindowCache);

            var configuration = new MultiCheckboxDialogConfiguration(Languages.Language.GetLang("LANG_SELECT_ROOM_DATA_FLAGS"),
                selectedFlags =>
                {
                    IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseRFPFlag", selectedFlags);
                    button.SetCommandResult(buttonValue);
                },
                flags,
                GetCurrentButtonValue(button));

            multiCheckboxFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<MultiCheckboxSelectionViewModel> GetCurrentButtonValue(GuiElementButton button)
        {
            // A missing value, or one of another type, gives an empty pre-selection.
            var buttonValue = button.Value as FlagButtonValue;
            if (buttonValue?.Flags != null)
            {
                return buttonValue.Flags;
            }

            if (buttonValue != null && !buttonValue.FlagsAsString.IsNullOrEmpty())
            {
                // A string such as "3,7" gives "3" and "7". These are compared to each flag Id as
                // exact strings, so "3, 7" would match only flag 3, because " 7" keeps its leading
                // space.
                var flagNumbers = buttonValue.FlagsAsString.Split(',');
                if (flagNumbers.IsNullOrEmpty())
                {
                    return Enumerable.Empty<MultiCheckboxSelectionViewModel>();
                }
                // Numbers that match no cached flag drop out silently, and the result keeps the
                // position order of GetAllFlags.
                var currentSelection = GetAllFlags(cacheProvider.RdsWindowCache).Where(flag => flagNumbers.Contains(flag.Id)).ToList();
                // The resolved flags are set as the button's command result, just as the dialog
                // callback does.
                IButtonValue value = buttonValueFactory.GetButtonValue("ChooseRFPFlag", currentSelection);
                button.SetCommandResult(value);
                return currentSelection;
            }

            return Enumerable.Empty<MultiCheckboxSelectionViewModel>();
        }

        /// <summary>
        /// Projects every cached flag to a checkbox view model and orders the list by Position, so
        /// the dialog and the pre-selection share the same order.
        /// </summary>
        private static IList<MultiCheckboxSelectionViewModel> GetAllFlags(WindowCache windowCache)
        {
            return windowCache.Flags
                    .Select(flag => new MultiCheckboxSelectionViewModel
                    {
                        Id = flag.FlagNo,
                        Name = flag.Name,
                        Position = flag.Position
                    }).OrderBy(x => x.Position).ToList();
        }
    }
}
