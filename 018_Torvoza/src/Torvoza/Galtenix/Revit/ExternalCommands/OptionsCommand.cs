/*
 * Shows the options dialog modally for the active document. The base command has already handled
 * login and rejected family documents before this runs.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	class OptionsCommand : GaltenixCommand
	{
		protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
		{
			var optionsWindow = new OptionsWindow();

			DialogHelper.ShowModalDialog(optionsWindow,
				new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));

			return Result.Succeeded;
		}
	}
}
