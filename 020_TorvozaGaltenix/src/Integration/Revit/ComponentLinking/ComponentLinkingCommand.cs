/*
 * A Revit external command that checks the current user's equipment rights. If the rights allow
 * it, it resolves the link view model from the DI container and opens it in the link dialog.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.WPF.Dialogs;
using Integration.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking.Dialog;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Infrastructure.DI;

namespace Integration.Revit.ComponentLinking
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ComponentLinkingCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Rights values above 3 are refused. The method still returns Succeeded, so Revit
            // treats the refused call as completed rather than cancelled or failed.
            if ((int)ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));

                return Result.Succeeded;
            }
            
            // The view model is resolved from Container.Instance rather than constructed here, so
            // what it receives depends on the container's registrations.
            var viewModel = Container.Instance.Get<LinkOccurrenceViewModel>();
            DialogHelper.Show(new LinkOccurrenceView(), viewModel, true);

            return Result.Succeeded;
        }
    }
}
