/*
 * Checks whether the property dockable pane is shown in Revit and calls setVisibility only if it
 * is. The check runs later, as a one-time task queued on the plugin, and does not run on the
 * caller's stack.
 */
using System;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Infrastructure.Extensions;
using Infrastructure.ORM;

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
            GaltenixRevitPlugin.EnqueueOneTimeTask(data =>
            {
                // If Revit throws its ArgumentException while looking up or querying the pane, the
                // exception is swallowed and setVisibility is not called.
                try
                {
					var paneId = PropertyPanelPaneProvider.Id;
					var dockablePane = data.ActiveUIDocument.Application.GetDockablePane(paneId);
	                if (dockablePane.IsShown()) setVisibility();
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException) { }
            });
        }
    }
}
