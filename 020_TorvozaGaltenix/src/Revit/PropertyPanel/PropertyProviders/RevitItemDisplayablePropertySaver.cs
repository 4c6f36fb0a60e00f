/*
 * Saver that moves property-panel saves onto the plugin's one-time task queue and runs them
 * against the active Revit document. OnSaveRequested returns at once. OnIdleSaved later suppresses
 * the plugin's change tracking, opens one named transaction, and lets the external selection built
 * from the items run the save. It cancels the event when that save reports failure. Adding items
 * is refused, and a reset does nothing.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Desktop.Common.Property;
using Frontend.Infrastructure.Notification;
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel.PropertyProviders
{
    internal class RevitItemDisplayablePropertySaver : ILinkedItemDisplayablePropertySaver
    {
        private readonly Mediator scope;
        private readonly IExternalSelectionFactory selectionFactory;

        public RevitItemDisplayablePropertySaver(
            Mediator scope,
            IExternalSelectionFactory selectionFactory)
        {
            this.scope = scope;
            this.selectionFactory = selectionFactory;
        }

        public void OnSaveRequested(
            IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items,
            PropertyControlViewModelSaveEventArgs eventArg)
        {
            // Because the save runs later, eventArg.Cancel can only be set after this method has
            // returned.
            GaltenixRevitPlugin.EnqueueOneTimeTask(app =>
            {
                OnIdleSaved(app, items, eventArg);
            }, EmptyTaskOwner.Instance, null, false);
        }

        public void OnAdded(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items,
            PropertyControlViewModelSaveEventArgs eventArg)
        {
            throw new NotSupportedException("Adding not supported");
        }

        public void OnReset()
        {
        }

        public void OnIdleSaved(UIApplication app, 
            IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items,
            PropertyControlViewModelSaveEventArgs eventArg)
        {
            var doc = app.ActiveUIDocument.Document;
            var trans = new Transaction(doc, "PropertyPanel sync");

            // Suppress change tracking while syncing properties from the property panel
            GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = true;
            using (var revitTrans = new RevitTransaction(doc, trans))
            {
                // The lambda ignores its argument: it saves eventArg.Items through the event's
                // callback and commits the one shared transaction.
                var saveSuccess = scope.For<ExternalSelection>().Edit.ExecuteMany(selectionFactory.Create(items),
                    x =>
                    {
                        return SaveAndCommit(eventArg, revitTrans);
                    }
                );

                if (!saveSuccess)
                {
                    eventArg.Cancel = true;
                }
            }
            // Tracking is switched back on only after the transaction wrapper has been disposed.
            GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = false;
        }

        private bool SaveAndCommit(PropertyControlViewModelSaveEventArgs eventArg, RevitTransaction revitTrans)
        {
            // Commit is attempted only when the callback returns true, and success needs the
            // status to be exactly Committed.
            return eventArg.SaveCallback(eventArg.Items) && revitTrans.Commit() == TransactionStatus.Committed;
        }
    }
}
