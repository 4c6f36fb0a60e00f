/*
 * Runs a Revit external command that opens the room import dialog for the MEP spaces of the active
 * document. It first loads the current space attribute configuration. It then checks that the
 * current project has at least one stored room function structure name. If either is missing, the
 * command ends with a failed result. Only then does it build the import view model, giving it a
 * callback that collects the spaces, and shows the dialog modally.
 */
using System.Windows;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Filter;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.Galtenix.Revit.ImportRooms.ViewModel;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ImportSpacesCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var currentConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            // This method shows no message for a null configuration; Revit simply receives
            // Result.Failed.
            if (currentConfiguration == null)
            {
                return Result.Failed;
            }
            var filter =
                new DbFilterBuilder<RoomFunctionStructureName>().Where(x => x.ProjectId)
                    .IsEqualTo(ProjectBase.CurrentInstance.Id)
                    .GetFilter();
            // Only the number of matching rows is read. With zero names, the user is told the
            // import cannot run and the command fails.
            var count = new DbItemMapperBuilder<RoomFunctionStructureName>().GetCount(filter);
            if (count == 0)
            {
                MessageBox.Show(
                    Language.Language.GetLang("LANG_CANNOT_IMPORT_WITHOUT_ROOM_FUNCTION_NAMES")
                );
                return Result.Failed;
            }
            var window = new ImportRoomsWindow();
            // The view model receives a function rather than a fixed list. It gathers the Space
            // elements itself from the command data it passes in, using the AllInSchedule filter
            // type with no extra argument.
            var viewModel = new ImportRoomsViewModel(
                data,
                currentConfiguration,
                ProjectBase.CurrentInstance,
                RevitExternalSpaceAttributeManager.Create(data),
                revitCommandData =>
                    RevitUtils.GetRevitElements<Space>(
                        RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        revitCommandData,
                        null
                    ),
                TargetSpatialElement.Space
            );
            // Succeeded is returned whatever the user does in the dialog, so it only means the
            // dialog was shown.
            window.StaticShowModalDialog(viewModel);
            return Result.Succeeded;
        }
    }
}
