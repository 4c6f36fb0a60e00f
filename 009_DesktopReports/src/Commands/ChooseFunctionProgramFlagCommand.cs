/*
 * Lets the user tick function program flags in a checkbox dialog and saves the ticked flags as the
 * clicked button's command result. The choices come from the function program window cache. Each
 * is turned into a checkbox view model with the flag number as Id and sorted by name.
 * GetCurrentButtonValue supplies the initially ticked flags, rebuilds them from a comma-separated
 * number string when only text is stored, and writes them back to the button.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Domain.DynGui;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.Commands
{
    public class ChooseFunctionProgramFlagCommand : DialogCommandBase<MultiCheckboxSelectionViewModel>
    {
        private readonly MultiCheckboxFactory<Room> multiCheckboxFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IWindowCacheProvider cacheProvider;

        public ChooseFunctionProgramFlagCommand(MultiCheckboxFactory<Room> multiCheckboxFactory, ButtonValueFactory buttonValueFactory, IWindowCacheProvider cacheProvider)
        {
            this.multiCheckboxFactory = multiCheckboxFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.cacheProvider = cacheProvider;
        }

        public override void Execute(object parameter)
        {
            // A null or non-button parameter makes Execute return without showing a dialog.
            var button = parameter as GuiElementButton;
            if (button == null) return;

            IList<MultiCheckboxSelectionViewModel> flags = GetAllFlags(cacheProvider.FunctionProgramWindowCache);

            var multiCheckboxDialogConfig =
            new MultiCheckboxDialogConfiguration
            (Language.GetLang("LANG_SELECT_FUNCTION_PROGRAM_FLAGS"),
             selectedFlags =>
             {
                 // Confirmed flags become the button value under the "ChooseFPFlag" key.
                 IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseFPFlag", selectedFlags);
                 button.SetCommandResult(buttonValue);
             },
             flags,
             GetCurrentButtonValue(button));

            multiCheckboxFactory.ConfigureAndDisplayDialog(multiCheckboxDialogConfig);
        }

        protected override IEnumerable<MultiCheckboxSelectionViewModel> GetCurrentButtonValue(GuiElementButton button)
        {
            var buttonValue = button.Value as FlagButtonValue;
            // An existing flag list is returned directly without parsing the string form.
            if (buttonValue?.Flags != null) return buttonValue.Flags;

            if (buttonValue == null || buttonValue.FlagsAsString.IsNullOrEmpty()) return Enumerable.Empty<MultiCheckboxSelectionViewModel>();
            // Each comma-separated piece must equal a flag's Id exactly, so "3,5" selects the
            // flags numbered 3 and 5.
            var flagNumbers = buttonValue.FlagsAsString.Split(',');
            if (flagNumbers.IsNullOrEmpty()) return Enumerable.Empty<MultiCheckboxSelectionViewModel>();

            // Filtering the full name-sorted list keeps the resolved flags in name order; numbers
            // with no cached flag are left out.
            var flags = GetAllFlags(cacheProvider.FunctionProgramWindowCache).Where(flag => flagNumbers.Contains(flag.Id)).ToList();
            var newButtonValue = buttonValueFactory.GetButtonValue("ChooseFPFlag", flags);
            button.SetCommandResult(newButtonValue);

            return flags;
        }

        /// <summary>
        /// Projects each cached flag to a view model keyed by its flag number and ordered by name;
        /// it supplies both the dialog's choices and the lookup for stored numbers.
        /// </summary>
        private static IList<MultiCheckboxSelectionViewModel> GetAllFlags(WindowCache windowCache)
        {
            return windowCache.Flags.Select(flag => new MultiCheckboxSelectionViewModel {Id = flag.FlagNo, Name = flag.Name}).OrderBy(x => x.Name).ToList();
        }
    }
}
