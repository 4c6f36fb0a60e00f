/*
 * Writes property panel edits back into the Revit model. A save request is not run at once: it is
 * queued as a one-time plugin task. When that task runs, it opens a transaction on the active
 * document and turns off change tracking. It then runs a selection edit whose action calls the
 * panel's save callback and commits. Adding items is rejected, and reset does nothing.
 */
#region Using Directives
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;
#endregion

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    internal class RevitItemDisplayablePropertySaver : ILinkedItemDisplayablePropertySaver
    {
        private readonly Mediator scope;
        private readonly IExternalSelectionFactory selectionFactory;

        public RevitItemDisplayablePropertySaver(Mediator scope, IExternalSelectionFactory selectionFactory)
        {
            this.scope = scope;
            this.selectionFactory = selectionFactory;
        }

        public void OnSaveRequested(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg)
        {
            // The items and event arguments are captured here and used later. The UIApplication
            // arrives only when the plugin runs the queued task.
            GaltenixRevitPlugin.EnqueueOneTimeTask(application => this.OnIdleSaved(application, items, eventArg), EmptyTaskOwner.Instance, null, false);
        }

        public void OnAdded(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg)
        {
            throw new System.NotSupportedException("Adding not supported");
        }

        public void OnReset()
        {
        }


        public void OnIdleSaved(UIApplication app, IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg)
        {
            var doc = app.ActiveUIDocument.Document;
            var t = new Transaction(doc, "PropertyPanel sync");

            // Change tracking stays off for the whole sync transaction and is switched back on at
            // the end of this method.
            GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = true;



            using (var revitTrans = new RevitTransaction(doc, t))
            {
                // If the edit is not handled, Cancel is set on the event arguments so the caller
                // sees that the save did not go through.
                var handled = scope.For<ExternalSelection>().Edit.ExecuteMany(this.selectionFactory.Create(items), x => this.SaveAndCommit(eventArg, revitTrans));
                if (!handled)
                {
                    eventArg.Cancel = true;
                }
            }

            GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = false;
        }

        private bool SaveAndCommit(PropertyControlViewModelSaveEventArgs eventArg, RevitTransaction revitTrans)
        {
            // Because of the short-circuit, Commit runs only if the save callback returns true.
            // Otherwise the transaction is left uncommitted when the using block disposes it.
            return eventArg.SaveCallback(eventArg.Items) && revitTrans.Commit() == TransactionStatus.Committed;
        }
    }
}
