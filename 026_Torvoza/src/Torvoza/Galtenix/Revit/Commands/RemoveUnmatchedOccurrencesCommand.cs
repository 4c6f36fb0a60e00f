/*
 * Menu command that runs the purge of occurrences whose articles have no matching Revit element
 * type, resolving RemoveUnmatchedOccurrences from the DI container.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Infrastructure.DI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Torvoza.Galtenix.Revit.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RemoveUnmatchedOccurrencesCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            User user = ProjectBase.CurrentInstance?.CurrentUser;
            // With no current user the check is skipped and the purge runs; a user lacking read
            // rights gets Succeeded without any action.
            if (user != null)
            {
                if (!user.EquipmentRights.HasReadPermission())
                {
                    return Result.Succeeded;
                }
            }

            Container.Instance.Get<RemoveUnmatchedOccurrences>().Execute();

            return Result.Succeeded;
        }
    }
}
