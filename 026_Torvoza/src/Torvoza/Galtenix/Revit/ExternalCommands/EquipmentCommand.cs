/*
 * Opens the equipment function for a Revit command. After a permission check, it resolves an
 * OpenEquipment handler from the Ninject container, passes it the first selected spatial element,
 * and maps the handler's boolean result to a Revit Result.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.DI;
using Languages;
using Ninject;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using OpenEquipment = Torvoza.Galtenix.Revit.ExternalCommands.OpenEquipment;
using DI = Frontend.Infrastructure.DI;


namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Language = Languages.Language;
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]

	public class EquipmentCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			var currentProject = ProjectBase.CurrentInstance;
			// Rights ranking above Read are refused. With no current project, the check is skipped
			// and the command continues.
			if (currentProject != null && currentProject.CurrentUser.EquipmentRights > Domain.PermissionLevel.Read)
			{
				TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
				return Result.Failed;
			}

			var command = DI.Container.NinjectInstance.Kernel.Get<OpenEquipment>();

			// This is null when no selected object is a spatial element, and the handler then
			// receives null.
			var spatialElement = (from s in RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<SpatialElement>()
								  select s).FirstOrDefault();

			if (!command.Execute(data, spatialElement))
			{
				return Result.Failed;
			}

			return Result.Succeeded;
		}
	}
}
