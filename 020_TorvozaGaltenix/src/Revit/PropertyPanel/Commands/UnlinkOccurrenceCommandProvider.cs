/*
 * Builds unlink commands and toolbar buttons for equipment occurrences. Each command captures
 * three delegates and calls them only when it runs, so it acts on whatever occurrence, external
 * item and configuration they return at that moment. Running the command unlinks through
 * SyncManagerOccurrence. It then queues a Revit task that replaces the shared selection with an
 * item that pairs the external element with the occurrence's article.
 */
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    internal class UnlinkOccurrenceCommandProvider
    {
        private readonly IUserPermission userPermission;
        private readonly IDbItemPersister<Occurrence> persister;
        private readonly IExternalSelectionFactory selectionBuilder;
        private readonly Mediator scope;

        public UnlinkOccurrenceCommandProvider(Mediator scope, IUserPermission userPermission, IDbItemPersister<Occurrence> persister, IExternalSelectionFactory selectionBuilder)
        {
            this.userPermission = userPermission;
            this.persister = persister;
            this.selectionBuilder = selectionBuilder;
            this.scope = scope;
        }

        internal IDesktopCommand GetCommand(Func<Occurrence> getOccurrence, Func<IExternalItem> getExternalItem, Func<IAttributeConfiguration> getConfig)
            => new DelegateDesktopCommand(scope, Language.Language.GetLang("LANG_UNLINK"), () => { Unlink(getOccurrence, getExternalItem, getConfig); },
                new StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission));

        /// <summary>
        /// The button reuses GetCommand and tags it with CanExecuteThread.RevitThread.
        /// </summary>
        internal IToolbarButtonViewModel GetToolbarButton(Func<Occurrence> getOccurrence, Func<IExternalItem> getExternalItem, Func<IAttributeConfiguration> getConfig)
            => new ToolbarButtonViewModel(scope, GetCommand(getOccurrence, getExternalItem, getConfig), "common", "BigUnlinkIcon", "", CanExecuteThread.RevitThread);

        private void Unlink(Func<Occurrence> getOccurrence, Func<IExternalItem> getExternalItem, Func<IAttributeConfiguration> getConfig)
        {
            var sync = new Revit.Classes.SyncManagerOccurrence(persister, userPermission, getConfig());
            // getOccurrence is called three times and getExternalItem twice in this method, so
            // both must keep returning the same objects for the unlink and the new selection to
            // match; the last argument comes from the occurrence's own permission.
            sync.Unlink(getOccurrence(), getExternalItem(), getOccurrence().UserPermission.HasLimitedPermission());

            var selections = scope.For<ExternalSelection>().Selection.Get();
            var linkedItem = LinkedItemBase.Create(getExternalItem(), getOccurrence().Article);
            // The new selection keeps the element type of the first current selection; First
            // throws if the selection is empty.
            var newSelections = new List<ExternalSelection>() { selectionBuilder.Create(linkedItem, selections.First().ElementType) };

            // The selection is set from a queued Revit task, after the unlink above has already
            // run synchronously.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => scope.For<ExternalSelection>().Selection.Set(newSelections));
        }
    }
}
