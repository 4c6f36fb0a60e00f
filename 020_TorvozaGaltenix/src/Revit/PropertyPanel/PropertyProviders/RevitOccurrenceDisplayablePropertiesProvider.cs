/*
 * Revit-side property provider for occurrences linked to Revit instances. The constructor fills
 * the panel toolbar with link, unlink, open, upload-image and open-equipment buttons, in that
 * order. SetExternalItemValue only queues writes to the Revit element. Save creates instance
 * shared parameters, replays the queue, runs the base save and syncs the occurrence with the
 * instance. Under limited permission, Save may also persist the occurrence. Image upload runs as a
 * one-time plugin task, with the Revit selection cleared while it runs and restored afterwards.
 */
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Desktop.Common.Managers;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.Common;
using Desktop.Common.Commands;
using Desktop.Common.Property;
using Domain.Services;
using Integration.Desktop;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.PropertyPanel.Commands;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel.PropertyProviders
{
    internal class RevitOccurrenceDisplayablePropertiesProvider: LinkedOccurrenceDisplayablePropertiesProvider
    {
        /// <summary>
        /// Pending writes to the Revit instance, added by SetExternalItemValue and replayed in
        /// Save.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();
        private readonly IUserPermission userPermission;
        private readonly IDbItemPersister<Occurrence> persister;
        /// <summary>
        /// Lazy, so the uploader is created only the first time an upload task runs.
        /// </summary>
        private readonly Lazy<OccurrenceImageUploader> imageUploader;


        public RevitOccurrenceDisplayablePropertiesProvider(
            IIconHelper iconHelper,
            IItemPropertyMapper<Occurrence> propertyMapper,
            IDbItemMapperBuilder<Occurrence> itemBuilder,
            IOccurrencePropertyMapperSettings occurrencePropertyMapperSettings,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IUserPermission userPermission,
            IItemCache itemCache,
            ICommandFactory cmdFactory,
            Mediator scope,
            IShowArticlePropertyDialog showArticlePropertyDialog,
            OccurrencePermissionService permissionService,
            ILinkedItemAttributeConfigurationProvider configProvider,
            ISyncDirectionIconFactory syncDirectionIconFactory,
            IDbItemPersister<Occurrence> persister,
            Lazy<OccurrenceImageUploader> imageUploader,
            OpenEquipmentInRoomForInstanceCommand openEquipment,
            UnlinkOccurrenceCommandProvider unlinkOccurrenceCommandProvider,
            ILinkInstanceCommand linkInstanceCommand,
            OccurrencePropertyPanelCommandProvider commandProvider
        ) : base(propertyMapper, itemBuilder, articleLevelInheritedPropertiesManager, itemCache, userPermission, cmdFactory, showArticlePropertyDialog, permissionService, iconHelper, occurrencePropertyMapperSettings, syncDirectionIconFactory, configProvider)
        {
            this.userPermission = userPermission;
            this.persister = persister;
            this.imageUploader = imageUploader;

            Buttons.Add(new ToolbarButtonViewModel(scope, (IDesktopCommand)linkInstanceCommand, "common", "BigLinkIcon", "", CanExecuteThread.InUI));
            // The lambdas let the unlink button read Item, ExternalItem and Config when it runs,
            // not the values they had at construction.
            Buttons.Add(unlinkOccurrenceCommandProvider.GetToolbarButton(() => Item, () => ExternalItem, () => base.Config));
            Buttons.Add(new ToolbarDropdownButtonViewModel(Language.Language.GetLang("LANG_OPEN"), string.Empty, "GaltenixClientIcon", string.Empty, scope, commandProvider, true, CanExecuteThread.InUI));
            // Uploading needs at least limited equipment permission for the injected user.
            Buttons.Add(new ToolbarButtonViewModel(scope, new DelegateDesktopCommand(scope, Language.Language.GetLang("LANG_UPLOAD_IMAGE"), UploadImage, new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(this.userPermission)), "common", "ImageIcon", "ImportIcon", CanExecuteThread.InUI));
            Buttons.Add(openEquipment.GetToolbarButton());
        }

        /// <summary>
        /// Empty unless the external item is a RevitInstance.
        /// </summary>
        public override string SubTitle => ExternalItem is RevitInstance revitInstance ? revitInstance.Label : string.Empty;

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // Returns true immediately; nothing reaches the instance until Save drains the queue.
            externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            if (!(ExternalItem is RevitInstance revitInstance))
            {
                return false;
            }

            // Instance shared parameters, not type ones, are created for the element's category
            // before the queued writes run.
            Config.CreateInstanceSharedParameters(revitInstance.RevitElement.Category, revitInstance.RevitElement.Document);

            // Drains every queued write before the base save; if the RevitInstance check above
            // fails, the writes stay queued.
            while (!externalItemUpdates.IsEmpty)
            {
                if (externalItemUpdates.TryDequeue(out var func))
                {
                    func();
                }
            }
            
            if (!base.Save())
            {
                return false;
            }

            // A new sync manager is built on every save from the current Config.
            var manager = new SyncManagerOccurrence(persister, userPermission, Config);
            // Limited permission is both the sync flag and the condition for persisting below.
            var hasSyncedItem = manager.SyncItemData(Item, ExternalItem, Item.UserPermission.HasLimitedPermission());

            if (Item.UserPermission.HasLimitedPermission())
            {
                if (!Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ExternalItemToItem))
                {
                    // Force positions and rotations to be saved in Galtenix, because they may not have
                    // been modified in Galtenix otherwise.
                    // Limited permission is the lowest permission required to update positions.
                    hasSyncedItem = hasSyncedItem && persister.Save(Item);
                }
            }

            // The persist step short-circuits, so the persister runs only after a successful sync.
            // Example: with limited permission, no ExternalItemToItem elements, sync true and
            // persist false, Save returns false.
            return hasSyncedItem;
        }

        private void UploadImage()
        {
            // ExternalItem and Item are read when the task runs, not when the button is clicked.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Save and clear current selection
                var savedSelection = ui.ActiveUIDocument.Selection.GetElementIds();
                ui.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>());

                imageUploader.Value.Upload(ExternalItem, Item);

                // Restore selection
                ui.ActiveUIDocument.Selection.SetElementIds(savedSelection);
            }, null, null, false);
        }
    }
}
