/*
 * Shows the component-linking dialog from Revit, but only after checking the current user's
 * equipment rights. If the user is refused, it shows a localized message. Otherwise it resolves
 * the dialog's view model from the container and shows it with a new view.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Languages;
using Torvoza.Galtenix.Revit.ComponentLinking.Dialog;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Integration.Revit.ComponentLinking
{
    /// <summary>
    /// Link Galtenix equipment data with a Revit instance.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ComponentLinkingCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Any rights level ordered above Read in PermissionLevel counts as insufficient, so
            // only levels at or below Read get through.
            if (Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > Domain.PermissionLevel.Read)
            {
                TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                // Succeeded is returned even when access is refused, so the refusal is reported
                // through the dialog rather than as a failed command.
                return Result.Succeeded;
            }

            // The view model comes from the DI container rather than being constructed here, so
            // its dependencies are supplied there.
            var viewModel = Container.Instance.Get<LinkOccurrenceViewModel>();
            DialogHelper.Show(new LinkOccurrenceView(), viewModel, true);

            return Result.Succeeded;
        }
    }
}
