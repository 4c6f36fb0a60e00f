/*
 * Makes the property pane visible on context entry only when the Revit dockable pane is really
 * shown, by handing the check to a one-time plugin task that runs with Revit UI data.
 */
using System;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    public class RevitPropertyPaneVisibilityNotifier : PropertyPaneVisibilityNotifier
    {
        public RevitPropertyPaneVisibilityNotifier(ILoginProvider loginProvider)
            : base(loginProvider)
        {
        }

        protected override void OnContextEntryAndPaneIsShown(Action setVisibility)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                data =>
                {
                    try
                    {
                        // If the pane lookup throws Revit's ArgumentException, it is swallowed and
                        // setVisibility is not called.
                        var paneById = data.ActiveUIDocument.Application.GetDockablePane(
                            PropertyPanelPaneProvider.Id);
                        if (paneById.IsShown())
                            setVisibility();
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentException)
                    {
                    }
                }, null, null, false);
        }
    }
}
