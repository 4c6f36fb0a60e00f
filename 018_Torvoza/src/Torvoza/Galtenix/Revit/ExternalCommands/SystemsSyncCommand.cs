/*
 * Opens the system sync dialog with the MEP systems from the current selection preselected, after
 * refusing any user whose system rights value is above 3. A selection made only of mechanical,
 * only of piping or only of electrical systems also preselects the matching system category. A
 * mixed or empty selection leaves the category as the view model set it. Preselecting the items
 * waits for the view model's ItemsLoaded event.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Frontend.WPF.Dialogs;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.Systems.ViewModel;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class SystemsSyncCommand : GaltenixCommand
    {
		protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
		{
			if ((int)ProjectBase.CurrentInstance.CurrentUser.SystemRights > 3)
			{
				TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
				return Result.Succeeded;
			}

			var container = Frontend.Infrastructure.DI.Container.Instance;
			var vm = new SystemSyncViewModel(data, commandData, new SystemSyncWindow(),
				container.Get<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.System>>(), container.Get<Infrastructure.Data.ISqlExecuter>());

            var elementIds = commandData.Application.ActiveUIDocument.Selection.GetElementIds().ToList();

			// Elements that are not MEPSystem are dropped by OfType.
			var systems = elementIds.Select(id => commandData.Application.ActiveUIDocument.Document.GetElement(id)).OfType<MEPSystem>().ToList();

            var systemIds = systems.Select(s => s.UniqueId).ToList();

		    Discipline? discipline = null;

			// Example: two MechanicalSystem and one PipingSystem fail all three checks, so
			// discipline stays null and no category is set.
			if (systems.Any())
			{
			    if (systems.All(s => s is MechanicalSystem))
			    {
			        discipline = Discipline.Mechanical;
			    }
			    else if (systems.All(s => s is PipingSystem))
			    {
			        discipline = Discipline.Piping;
			    }
			    else if (systems.All(s => s is ElectricalSystem))
			    {
			        discipline = Discipline.Electrical;
			    }
			}

            // Subscribed before the modal dialog opens, because ShowModalDialog blocks until the
            // dialog closes. The saved unique ids are applied when the view model raises
            // ItemsLoaded.
            vm.ItemsLoaded += () =>
	        {
	            vm.ModelItemsList.SetCurrentSelection(systemIds);
	        };

		    if (discipline.HasValue)
		    {
		        // FirstOrDefault sets the category to null if no category has that discipline.
		        vm.SelectedSystemCategory =
		            vm.SystemCategories.FirstOrDefault(t => t.Discipline == discipline.Value);
            }

			DialogHelper.ShowModalDialog(vm.View, vm);


			return Result.Succeeded;
		}
	}
}
