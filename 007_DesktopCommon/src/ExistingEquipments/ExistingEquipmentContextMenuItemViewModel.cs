/*
 * Builds the submenu of an existing-equipment context menu entry on demand. BuildSubMenu refills
 * SubMenuItems on each call. It first adds the fixed entries passed in. When exactly one
 * Occurrence is selected and the service returns equipment for it, it then adds a divider item and
 * one open-dialog entry per equipment item. Each entry's command is passed through the supplied
 * reload function before being attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Desktop.Common.Commands;
using Domain;
using Domain.Services.ExistingEquipments;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.ExistingEquipments
{
    public class ExistingEquipmentContextMenuItemViewModel : ContextMenuItemViewModel, ISubMenuBuilder
    {
	    private readonly Mediator scope;
	    private readonly ICommandFactory commandFactory;
	    private readonly IEnumerable<ContextMenuItemViewModel> otherMenuItems;
	    private readonly IExistingEquipmentService equipmentService;
	    /// <summary>
	    /// Receives each open command and returns the command actually bound to its menu entry.
	    /// </summary>
	    private readonly Func<ICommand, ICommand> getReloadCommand;

	    public ExistingEquipmentContextMenuItemViewModel(Mediator scope, ICommandFactory commandFactory, IEnumerable<ContextMenuItemViewModel> otherMenuItems,
			IExistingEquipmentService equipmentService, Func<ICommand, ICommand> getReloadCommand)
        {
	        this.scope = scope;
	        this.commandFactory = commandFactory;
	        this.otherMenuItems = otherMenuItems;
	        this.equipmentService = equipmentService;
	        this.getReloadCommand = getReloadCommand;
	        Header = Language.GetLang("LANG_EXISTING_EQUIPMENT");
            IsSeparator = false;
            SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
        }

        public void BuildSubMenu()
        {
            // Clearing first keeps repeated builds from piling up duplicate entries.
            SubMenuItems.Clear();

	        foreach (var menuItem in otherMenuItems)
		        SubMenuItems.Add(menuItem);

	        var selectedOccurrences = scope.For<Occurrence>().Selection.Get();
			// With zero or several occurrences selected, only the fixed entries remain.
			if (selectedOccurrences.Count != 1)
				return;

            var existingEquipments = equipmentService
                .GetExistingEquipmentForOccurrence(selectedOccurrences.FirstOrDefault())
                .AsList();

            if (!existingEquipments.Any())
                return;

            // A parameterless item is placed between the fixed entries and the equipment entries,
            // and only when equipment was found.
            SubMenuItems.Add(new ContextMenuItemViewModel());

            foreach (var existingEquipment in existingEquipments)
                AddNewEquipmentToSubMenu(existingEquipment);
        }

        private void AddNewEquipmentToSubMenu(ExistingEquipment existingEquipment)
        {
            // A fresh command is made per equipment item. Setting Item makes both the entry's
            // caption (the command title) and its execution target that equipment rather than the
            // current selection.
            var command = commandFactory.Create<OpenExistingEquipmentDialogCommand>();
            command.Item = existingEquipment;
            SubMenuItems.Add(new ContextMenuItemViewModel(command.Title, getReloadCommand(command)));
        }
    }
}
