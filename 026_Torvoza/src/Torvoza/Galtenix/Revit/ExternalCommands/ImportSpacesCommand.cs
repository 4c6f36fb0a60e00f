/*
 * Revit command that opens the modal room-import dialog for spaces. It first loads the current
 * space attribute configuration and fails when there is none. It then counts the current project's
 * room function structure names and fails with a message when the count is zero. Otherwise it
 * builds a RevitImportRoomsViewModel targeting spaces, with GetSpaces as the element source, and
 * shows it modally. Once the dialog closes the command returns Succeeded, whatever happened inside
 * the dialog.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Desktop.Rooms.ImportRooms.View;
using Domain;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.Classes;
using RoomLevel = Domain.RoomLevel;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.ImportRooms;
using Torvoza.Galtenix.Revit.RevitServices;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ImportSpacesCommand: GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var config = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);

            if (config == null)
                return Result.Failed;
            
            var itemBuilder = new DbItemMapperBuilder<RoomFunctionStructureName>();
            // Limits the count to names whose ProjectId equals the current project's id, so names
            // from other projects do not count.
            var filter = new DbFilterBuilder<RoomFunctionStructureName>().Where(x => x.ProjectId).IsEqualTo(ProjectBase.CurrentInstance.Id).GetFilter();

            var count = itemBuilder.GetCount(filter);

            if (count == 0)
            {
                MessageBox.Show(Language.GetLang("LANG_CANNOT_IMPORT_WITHOUT_ROOM_FUNCTION_NAMES"));
                return Result.Failed;
            }

            var window = new ImportRoomsWindow();
            // The configuration is captured once, so the delegate always returns this same object.
            var viewModel = new RevitImportRoomsViewModel(data, () => config,
                ProjectBase.CurrentInstance, 
                RevitExternalSpaceAttributeManager.Create(data),
                GetSpaces,
                TargetSpatialElement.Space,
                new DbItemMapperBuilder<RoomLevel>(),
                new DbItemMapperBuilder<RoomFunctionStructureName>(),
                ProjectBase.CurrentInstance.CurrentUser);
            
            DialogHelper.StaticShowModalDialog(window, viewModel);
            return Result.Succeeded;
        }

        /// <summary>
        /// Passed as the element-source delegate of the view model. It returns Space elements
        /// fetched with the AllInSchedule filter type.
        /// </summary>
        internal static IEnumerable<Autodesk.Revit.DB.SpatialElement> GetSpaces(IRevitCommandData revitCommandData)
        {
            return RevitUtils.GetRevitElements<Space>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, revitCommandData, null);
        }
    }
}
