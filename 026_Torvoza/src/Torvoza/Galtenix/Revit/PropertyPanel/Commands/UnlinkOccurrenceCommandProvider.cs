/*
 * Builds the unlink command and its toolbar button for an occurrence shown in the property panel.
 * The command is gated by HasAtLeastLimitedEquipmentPermission. When run, it unlinks the
 * occurrence from its external item through SyncManagerOccurrence, then queues a selection change
 * to the element paired with the occurrence's article. Callers supply getters, so the occurrence,
 * external item and configuration are read when the command executes, not when it is built.
 */
using System;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    using Language = Languages.Language;
    internal class UnlinkOccurrenceCommandProvider
    {
        private readonly IUserPermission userPermission;
        private readonly IDbItemPersister<Occurrence> persister;
        private readonly IMessageBoxService messageBoxService;
        private readonly AddIns.Frontend.WPF.IExternalSelectionFactory selectionBuilder;
        private readonly Mediator scope;

        public UnlinkOccurrenceCommandProvider(Mediator scope,
            IUserPermission userPermission,
            IDbItemPersister<Occurrence> persister,
            IMessageBoxService messageBoxService,
            AddIns.Frontend.WPF.IExternalSelectionFactory selectionBuilder)
        {
            this.userPermission = userPermission;
            this.persister = persister;
            this.messageBoxService = messageBoxService;
            this.selectionBuilder = selectionBuilder;
            this.scope = scope;
        }

        internal IDesktopCommand GetCommand(Func<Occurrence> getOccurrence,
            Func<IExternalItem> getExternalItem,
            Func<IAttributeConfiguration> getConfig)
        {
            // The title is localized, and the action wraps the private Unlink so the getters are
            // evaluated at execution time.
            return new DelegateDesktopCommand(scope,
                Language.GetLang("LANG_UNLINK"),
                () => { Unlink(getOccurrence, getExternalItem, getConfig); },
                new HasAtLeastLimitedEquipmentPermission(userPermission));
        }

        internal IToolbarButtonViewModel GetToolbarButton(Func<Occurrence> getOccurrence,
            Func<IExternalItem> getExternalItem,
            Func<IAttributeConfiguration> getConfig)
        {
            // The button reuses the same command built by GetCommand, with the BigUnlinkIcon
            // resource and CanExecuteThread.UiThread.
            return new ToolbarButtonViewModel(scope,
                GetCommand(getOccurrence, getExternalItem, getConfig),
                "BigUnlinkIcon",
                "",
                CanExecuteThread.UiThread);
        }

        private void Unlink(Func<Occurrence> getOccurrence,
            Func<IExternalItem> getExternalItem,
            Func<IAttributeConfiguration> getConfig)
        {
            // The sync manager is created per execution using the configuration returned by
            // getConfig at that moment.
            var occurrence = new SyncManagerOccurrence(persister,
                userPermission,
                messageBoxService,
                getConfig());

            // getOccurrence and getExternalItem are invoked again for each use rather than cached.
            // The third argument is whether the occurrence's user permission is limited.
            occurrence.Unlink(getOccurrence(),
                getExternalItem(), 
                getOccurrence().UserPermission.HasLimitedPermission());

            // The selection is read before the task is queued. First throws if the current
            // selection is empty, and its ElementType is reused for the new selection.
            var currentSelection = scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Get();

            // The new linked item pairs the external element with the occurrence's article.
            var unlinkedItem = LinkedItemBase.Create(getExternalItem(), getOccurrence().Article);
            var newSelections =
                new System.Collections.Generic.List<AddIns.Frontend.WPF.ExternalSelection>
                {
                    selectionBuilder.Create(unlinkedItem, System.Linq.Enumerable.First(currentSelection).ElementType)
                    
                };

            // The selection is replaced from a queued one-time task rather than directly from the
            // command.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Set(newSelections));
        }
    }
}
