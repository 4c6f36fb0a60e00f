/*
 * Lets the user tick item data flags in a checkbox dialog and stores the ticked flags on the
 * triggering button. The flag list comes from the article window cache through GetAllFlags.
 * Execute uses it for the full list. GetCurrentButtonValue uses it again to turn stored flag
 * numbers back into flag view models.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Domain.DynGui;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.Commands
{
    public class ChooseArticleDataFlagCommand : DialogCommandBase<MultiCheckboxSelectionViewModel>
    {
        private readonly MultiCheckboxFactory<Room> multiCheckboxFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IWindowCacheProvider cacheProvider;

        public ChooseArticleDataFlagCommand(MultiCheckboxFactory<Room> multiCheckboxFactory,
	                                        ButtonValueFactory buttonValueFactory,
	                                        IWindowCacheProvider cacheProvider)
        {
	        this.multiCheckboxFactory = multiCheckboxFactory;
            this.buttonValueFactory = buttonValueFactory;
	        this.cacheProvider = cacheProvider;
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            // Each call builds new view models from the cache, so the list reflects the cache at
            // the moment the dialog opens.
            var allFlags = GetAllFlags(cacheProvider.ArticleWindowCache);
			var dialogConfiguration = new MultiCheckboxDialogConfiguration(Language.GetLang("LANG_SELECT_ITEM_DATA_FLAGS"), OnSelected, allFlags, GetCurrentButtonValue(button));
			multiCheckboxFactory.ConfigureAndDisplayDialog(dialogConfiguration);

			void OnSelected(IEnumerable<MultiCheckboxSelectionViewModel> selectedFlags)
            {
                var buttonValue = buttonValueFactory.GetButtonValue("ChooseArticleFlag", selectedFlags);
                button.SetCommandResult(buttonValue);
            }
        }

        /// <summary>
        /// Prefers flag objects already held by the button value; otherwise it parses the
        /// comma-separated string form.
        /// </summary>
        protected override IEnumerable<MultiCheckboxSelectionViewModel> GetCurrentButtonValue(GuiElementButton button)
        {
	        var currentButtonValue = button.Value as FlagButtonValue;
	        if (currentButtonValue?.Flags != null)
	        {
		        return currentButtonValue.Flags;
	        }

	        if (currentButtonValue == null || currentButtonValue.FlagsAsString.IsNullOrEmpty())
	        {
		        return Enumerable.Empty<MultiCheckboxSelectionViewModel>();
	        }

	        // Pieces are compared to flag Ids exactly as split. For "2,5" only flags whose Id is
	        // "2" or "5" are kept, and numbers with no matching flag are dropped.
	        var flagNumbers = currentButtonValue.FlagsAsString.Split(',');
	        if (flagNumbers.IsNullOrEmpty())
	        {
		        return Enumerable.Empty<MultiCheckboxSelectionViewModel>();
	        }

			// The result keeps the Position order from GetAllFlags rather than the order of the
			// stored numbers.
			var flags = GetAllFlags(cacheProvider.ArticleWindowCache).Where(flag => flagNumbers.Contains(flag.Id)).ToList();
	        // Writing the matched flags back as the command result means that reading the current
	        // value can also update the button.
	        var buttonValue = buttonValueFactory.GetButtonValue("ChooseArticleFlag", flags);
	        button.SetCommandResult(buttonValue);

			return flags;
        }

        /// <summary>
        /// Maps each cached flag to a view model whose Id is its FlagNo, then sorts by Position.
        /// OrderBy is stable, so flags sharing a position keep their cache order; positions 3 and 1
        /// come out as 1 then 3.
        /// </summary>
        private static IList<MultiCheckboxSelectionViewModel> GetAllFlags(WindowCache windowCache)
        {
            var localFlags = windowCache.Flags;
            var allFlags = new List<MultiCheckboxSelectionViewModel>();
            foreach (var flag in localFlags)
            {
                allFlags.Add(new MultiCheckboxSelectionViewModel
                {
                    Id = flag.FlagNo,
                    Name = flag.Name,
                    Position = flag.Position
                });
            }

	        return allFlags.OrderBy(x => x.Position).ToList();
        }
    }
}
