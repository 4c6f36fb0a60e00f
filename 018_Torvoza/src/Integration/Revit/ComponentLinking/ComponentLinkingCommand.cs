/*
 * Opens the component-linking dialog for the current project, after checking the current user's
 * equipment rights. One SqlExecuter and the current project are shared by the service facade and
 * the dialog view model, so both work with the same executer and project.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Frontend.WPF.Dialogs;
using Integration.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking.Dialog;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Integration.Revit.ComponentLinking
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class ComponentLinkingCommand : GaltenixCommand
	{
		#region methods

		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			var project = ProjectBase.CurrentInstance;
			var sqlExecuter = new SqlExecuter();

			// Rights above 3 are refused: a value of 4 shows the message and stops, while 3 goes
			// on to the dialog. The command still returns Result.Succeeded in that case.
			if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 3) {
				TaskDialog.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"),
					Torvoza.Galtenix.Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
				return Result.Succeeded;
			}

			var serviceFacade = new LinkInstancesServiceFacade(sqlExecuter, project);
			var viewModel = new ComponentLinkingDialogViewModel(serviceFacade, sqlExecuter, project);
			DialogHelper.Show(viewModel.View, viewModel, true);
			return Result.Succeeded;
		}


		#endregion
	}
}
