using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.DB;
using Desktop.Common.Commands;
using Desktop.Common.Managers;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Domain.Services.Products;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.PropertyPanel.Commands;
using Torvoza.Galtenix.Revit.RevitServices;
using AddIns.Frontend.WPF;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    /// <summary>
    /// Default displayable properties provided for GALTENIX occurrences in Revit.
    /// </summary>
    internal class RevitOccurrenceDisplayablePropertiesProvider : LinkedOccurrenceDisplayablePropertiesProvider
    {
        private readonly IUserPermission userPermission;
        private readonly IDbItemPersister<Occurrence> persister;
        private readonly Lazy<OccurrenceImageUploader> imageUploader;
        private readonly IMessageBoxService messageBoxService;
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        /// <summary>
        /// Initializes a new instance of the RevitOccurrenceDisplayablePropertiesProvider class.
        /// </summary>
        /// <param name="iconHelper">The icon helper.</param>
        /// <param name="propertyMapper">The property mapper.</param>
        /// <param name="itemBuilder">The item builder.</param>
        /// <param name="occurrencePropertyMapperSettings">The occurrence property mapper settings.</param>
        /// <param name="articleLevelInheritedPropertiesManager">The article level inherited properties manager.</param>
        /// <param name="userPermission">The user permission.</param>
        /// <param name="itemCache">The item cache.</param>
        /// <param name="cmdFactory">The command factory.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="showArticlePropertyDialog">The show article property dialog.</param>
        /// <param name="permissionService">The permission service.</param>
        /// <param name="syncDirectionIconFactory">The sync direction icon factory.</param>
        /// <param name="persister">The persister.</param>
        public RevitOccurrenceDisplayablePropertiesProvider(
            IIconHelper iconHelper,
            IItemPropertyMapper<Occurrence> propertyMapper,
            IDbItemBuilder<Occurrence> itemBuilder,
            IOccurrenceDisplayablePropertyMapperSettings occurrencePropertyMapperSettings,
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
            SyncOccurrenceCommand syncOccurrenceCommand,
            ILinkInstanceCommand linkInstanceCommand,
            IProductService productService,
            IMessageBoxService messageBoxService,
            OpenOccurrencePropertyPanelCommandProvider commandProvider)
            : base(
              propertyMapper,
              itemBuilder,
              articleLevelInheritedPropertiesManager,
              itemCache,
              userPermission,
              cmdFactory,
              showArticlePropertyDialog,
              permissionService,
              iconHelper,
              occurrencePropertyMapperSettings,
              syncDirectionIconFactory,
              productService,
              configProvider)
        {
            this.userPermission = userPermission;
            this.persister = persister;
            this.imageUploader = imageUploader;
            this.messageBoxService = messageBoxService;

            // Toolbar order follows the order of these Add calls: sync, link, unlink, open, image
            // upload, open equipment.
            this.Buttons.Add(new ToolbarButtonViewModel(scope, syncOccurrenceCommand, "SynchronizeFullIcon"));
            this.Buttons.Add(
                new ToolbarButtonViewModel(
                    scope,
                    (IDesktopCommand)linkInstanceCommand,
                    "BigLinkIcon"));
            // Lambdas are passed so the unlink button reads the item, external item and
            // configuration current when clicked, not at construction.
            this.Buttons.Add(
                unlinkOccurrenceCommandProvider.GetToolbarButton(
                    () => this.Item,
                    () => this.ExternalItem,
                    () => this.Config));
            this.Buttons.Add(
                new ToolbarDropdownButtonViewModel(
                    Languages.Language.GetLang("LANG_OPEN"),
                    "GaltenixClientIcon",
                    string.Empty,
                    scope,
                    commandProvider,
                    true));
            // Image upload needs at least limited equipment permission; the command is built
            // inline because it calls a private method.
            this.Buttons.Add(
                new ToolbarButtonViewModel(scope, new DelegateDesktopCommand(scope, Languages.Language.GetLang("LANG_UPLOAD_IMAGE"), this.UploadImage, new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(this.userPermission)), "ImageIcon", "ImportIcon"));
            this.Buttons.Add(openEquipment.GetToolbarButton());
        }

        /// <summary>
        /// Gets the subordinary title of the instance
        /// </summary>
        /// <value>The subtitle.</value>
        public override string SubTitle
        {
            get
            {
                // Falls back to an empty subtitle when the external item is not a Revit instance.
                if (this.ExternalItem is RevitInstance instance)
                {
                    return instance.Label;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Sets the given revit value to the given Revit element.
        /// The element is later on used to save transaction.
        /// </summary>
        /// <param name="value">The element value to set.</param>
        /// <param name="configurationElement">the configuration element</param>
        /// <returns>
        /// True if successful.
        /// </returns>
        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // store entry into the queue to be used against the external item when saving of GALTENIX item
            // is done
            this.externalItemUpdates.Enqueue(() =>
                {
                    // Deferred so the write runs inside Save, after missing instance shared
                    // parameters have been created.
                    base.SetExternalItemValue(value, configurationElement);
                });

            return true;
        }

        /// <summary>
        /// Save the parameters into the external object.
        /// </summary>
        /// <returns>True if sucessful.</returns>
        public override bool Save()
        {
            var item = this.ExternalItem as RevitInstance;
            if (item == null)
            {
                return false;
            }
            // Instance parameters must exist on the element's category before the queued writes
            // set their values.
            RevitUtilsExtensions.CreateInstanceSharedParameters(this.Config, item.RevitElement.Category, item.RevitElement.Document);
            // Runs every queued write; TryDequeue failing only means another thread took the
            // entry, so the loop continues until empty.
            while (!this.externalItemUpdates.IsEmpty)
            {
                if (this.externalItemUpdates.TryDequeue(out var doneUpdate))
                {
                    doneUpdate();
                }
            }

            // persist internal GALTENIX item first
            if (base.Save() == false)
            {
                return false;
            }

            // after base.Save() the item is synchronized with the external Revit instance
            var syncManager = new SyncManagerOccurrence(this.persister, this.userPermission, this.messageBoxService, this.Config);
            // With limited permission the sync is run in the mode selected by that flag; the same
            // flag also decides the extra save below.
            var result = syncManager.SyncItemData(this.Item, this.ExternalItem, this.Item.UserPermission.HasLimitedPermission(), false, false);
            if (this.Item.UserPermission.HasLimitedPermission())
            {
                // With limited permission and no element that updates galteNix from the model, the sync
                // may not have stored the item, so it is saved here; both results must succeed.
                if (!this.Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToGaltenix))
                {
                    result = result && this.persister.Save(this.Item);
                }
            }
            return result;
        }

        private void UploadImage()
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    // The selection is cleared during upload and restored afterwards, so
                    // selection-change handlers do not swap the panel's item mid-upload.
                    var selection = ui.ActiveUIDocument.Selection.GetElementIds();
                    ui.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>());
                    // Runs in Revit's idle context because it reads the active document; the lazy
                    // uploader is created on first use.
                    this.imageUploader.Value.Upload(this.ExternalItem, this.Item);
                    ui.ActiveUIDocument.Selection.SetElementIds(selection);
                },
                null,
                null,
                false);
        }
    }
}
