/*
 * Toggles the docked property panel in Revit. The command looks up the pane registered under the
 * provider's id and shows it if it is hidden, or hides it otherwise. In both cases it updates the
 * shared visibility notifier and the plugin's ribbon button text, so all three agree on the
 * panel's new state.
 */
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.PropertyPanel;
using Autodesk.Revit.Attributes;
using Frontend.WPF.Services;
using Frontend.WPF.Visibility;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Ninject;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    using Language = Languages.Language;
    /// <inheritdoc />
    /// <summary>
    /// External command that displays the property panel (selection info)
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class OpenPropertyPanelCommand : GaltenixCommand
    {
        /// <inheritdoc />
        protected override Autodesk.Revit.UI.Result Execute(IRevitCommandData data, Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            var notifier = (IPropertyPaneVisibilityNotifier)Frontend.Infrastructure.DI.Container.Instance.Get<IPropertyPaneVisibilityNotifier>();
            DockablePane panel = null;

            // When the host raises an argument error for the id, the user gets a warning and the
            // command fails. The notifier and the button text are left unchanged.
            try
            {
                panel = commandData.Application.GetDockablePane(PropertyPanelPaneProvider.Id);
            }
            catch (ArgumentException)
            {
                Frontend.Infrastructure.DI.Container.NinjectInstance.Kernel.Get<IMessageBoxService>().Warn(Language.GetLang("LANG_UNABLE_TO_OPEN_PROPERTYPANEL"), Language.GetLang("LANG_WARNING"));
                return Result.Failed;
            }

            // A null panel takes the else branch. It counts as hidden: the notifier is collapsed,
            // Hide is skipped by the null check, and the button offers to open the panel.
            if (panel != null && !panel.IsShown())
            {
                panel.Show();
                notifier.SetVisibility(ObjectVisibility.Visible);
                GaltenixRevitPlugin.Plugin.SetPropertyPanelButtonTextToClose();
            }
            else
            {
                notifier.SetVisibility(ObjectVisibility.Collapsed);
                panel?.Hide();
                GaltenixRevitPlugin.Plugin.SetPropertyPanelButtonTextToOpen();
            }

            return Result.Succeeded;
        }
    }
}
