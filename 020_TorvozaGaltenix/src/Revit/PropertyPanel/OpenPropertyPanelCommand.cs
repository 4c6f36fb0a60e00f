/*
 * Revit external command that toggles the dockable property pane registered under
 * PropertyPanelPaneProvider.Id. If the pane is found and hidden, it is shown. In every other case
 * it is hidden. Either way the visibility notifier and the plugin's button text are updated to
 * match. If the lookup throws ArgumentException, a localized warning is shown and Result.Failed is
 * returned without touching the notifier or the button.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Infrastructure.DI;
using AddIns.Frontend.WPF.PropertyPanel;
using Frontend.WPF.Services;
using Ninject;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenPropertyPanelCommand : GaltenixCommand
    {
        protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
        {
            var visibilityNotifier = Container.Instance.Get<IPropertyPaneVisibilityNotifier>();

            DockablePane panel = null;

            try
            {
                panel = commandData.Application.GetDockablePane(PropertyPanelPaneProvider.Id);
            }
            catch (ArgumentException)
            {
                Infrastructure.DI.Container.Instance.Kernel.Get<IMessageBoxService>().Warn(Language.Language.GetLang("LANG_UNABLE_TO_OPEN_PROPERTYPANEL"), Language.Language.GetLang("LANG_WARNING"));
                return Result.Failed;
            }

            if (panel != null && !panel.IsShown())
            {
                panel.Show();
                visibilityNotifier.SetVisibility(Frontend.WPF.Visibility.ObjectVisibility.Visible);
                GaltenixRevitPlugin.Plugin.SetPropertyPanelButtonTextToClose();
            }
            else
            {
                // Also reached when the lookup returned null; then only the notifier and the
                // button text change.
                visibilityNotifier.SetVisibility(Frontend.WPF.Visibility.ObjectVisibility.Hidden);
                panel?.Hide();
                GaltenixRevitPlugin.Plugin.SetPropertyPanelButtonTextToOpen();
            }

            return Result.Succeeded;
        }
    }
}
