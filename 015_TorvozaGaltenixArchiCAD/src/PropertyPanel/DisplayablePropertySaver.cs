/*
 * Turns a save request from the property panel into deferred work: the save is queued for the next
 * ArchiCAD context entry and run inside a named ArchiCAD transaction. Inside it, the mediator's
 * edit operation runs over an ExternalSelection built from the linked items, and the panel's own
 * save callback is invoked. Add and reset notifications are accepted and ignored.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Resources;
using Torvoza.Galtenix.Classes;
using Infrastructure.ORM;
using Desktop.Common.Property;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel {
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
    internal class DisplayablePropertySaver : ILinkedItemDisplayablePropertySaver {
        private readonly Mediator scope;
        private readonly IExternalSelectionFactory selectionFactory;
        private readonly ICanExecuteInTransaction acTransaction;

        public DisplayablePropertySaver(
            Mediator scope,
            IExternalSelectionFactory selectionFactory,
            ICanExecuteInTransaction acTransaction
            ) {
            this.scope = scope;
            this.selectionFactory = selectionFactory;
            this.acTransaction = acTransaction;
        }

        public void OnSaveRequested(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg) {
            // Nothing is saved during this call: items and eventArg are captured by the closure
            // and used only when ArchiCAD next enters its context.
            ArchiCADContext.Proxy.ExecuteOnNextContextEntry(() =>
                    acTransaction.ExecuteInTransaction("Set parameters from galteNix", () => {
                        OnIdleSave(items, eventArg);
                        // The transaction body reports true whatever the save callback returned.
                        return true;
                    })
             );
        }

        public void OnAdded(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg) { }

        public void OnReset() { }

        private void OnIdleSave(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg) {
            // The lambda ignores its element argument, so every invocation calls the same
            // SaveCallback with the same eventArg.Items.
            scope.For<ExternalSelection>()
              .Edit.ExecuteMany(selectionFactory.Create(items), x => Save(eventArg));
        }

        /// <summary>
        /// Returns the panel callback's result unchanged for the mediator to receive.
        /// </summary>
        private bool Save(PropertyControlViewModelSaveEventArgs eventArgs) => eventArgs.SaveCallback(eventArgs.Items);
    }
}
