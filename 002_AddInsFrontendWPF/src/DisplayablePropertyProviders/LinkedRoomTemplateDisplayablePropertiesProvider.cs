/*
 * Supplies the header, read-only rules and grouped property rows that a WPF property panel shows
 * for a linked RoomTemplate. The label is built from the template type code and the room function
 * number. Read-only checks combine base rules, a note-edit permission, pending property actions
 * and item-level permission. DoBuildDisplayableProperties adds groups in a fixed order: details,
 * zones (skipped for type "E"), classifications, status (only when status types exist), then
 * composite attributes. Classification rows open a legacy selection dialog whose result is written
 * back to the clicked button, and status dropdown edits are validated against their options before
 * being set on the template.
 */
using System;
using System.Collections;
using System.Linq;
using Desktop.Common;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Domain.Services.Rooms;
using IItemCache = Domain.Services.IItemCache;
using Frontend.WPF.Icons;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Languages;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    public abstract class LinkedRoomTemplateDisplayablePropertiesProvider : LinkedItemDisplayablePropertiesProviderBase<RoomTemplate>
    {
        private readonly IIconHelper iconHelper;

        private readonly IItemPropertyMapper<RoomTemplate> roomPropertyMapper;
        private readonly IRoomTemplateDisplayablePropertyMapperSettings roomPropertyMapperSettings;
        private readonly IUserPermission userPermission;
        private readonly ILegacyDialog legacyDialog;
        private readonly IItemCache itemCache;
        /// <summary>
        /// Assigned only inside DoBuildDisplayableProperties and replaced on every rebuild. Until
        /// the properties are built it holds no definition, so the note permission check in
        /// IsPropertyReadOnly cannot match a real row.
        /// </summary>
        private AttributeDefinition noteAttribute;

        protected LinkedRoomTemplateDisplayablePropertiesProvider(IIconHelper iconHelper, IItemPropertyMapper<RoomTemplate> roomPropertyMapper,
            IDbItemBuilder<RoomTemplate> itemBuilder,
            IRoomTemplateDisplayablePropertyMapperSettings roomPropertyMapperSettings, IUserPermission userPermission, ILegacyDialog legacyDialog,
            IItemCache itemCache, ISyncDirectionIconFactory syncDirectionIconFactory, ILinkedItemAttributeConfigurationProvider configProvider)
            : base(itemBuilder, syncDirectionIconFactory, configProvider)
        {
            // DoBuildDisplayableProperties casts the mapper to RoomTemplatePropertyMapper, so any
            // other mapper is rejected here at construction rather than failing later with an
            // invalid cast during building.
            if (!(roomPropertyMapper is RoomTemplatePropertyMapper))
            {
                throw new ArgumentException("Must provide actual RoomTemplatePropertyMapper", nameof(roomPropertyMapper));
            }

            this.iconHelper = iconHelper;
            this.roomPropertyMapper = roomPropertyMapper;
            this.roomPropertyMapperSettings = roomPropertyMapperSettings;
            this.userPermission = userPermission;
            this.legacyDialog = legacyDialog;
            this.itemCache = itemCache;
        }

        public override object Icon
        {
            get { return iconHelper.GetIcon("RoomIcon"); }
        }

        public override string Label
        {
            get
            {
                if (Item == null)
                {
                    return Language.GetLang("LANG_NO_SELECTION");
                }

                // Example: type code "R" with function number 101 gives the localized template
                // text, " - ", the localized RFP text, then " 101". Any code other than "R" or "E"
                // falls through to the standard-room text.
                var roomName = string.Empty;
                if (Item.TemplateType == "R")
                {
                    roomName = Language.GetLang("LANG_TEMPLATE") + " - " + Language.GetLang("LANG_RFP");
                }
                else if (Item.TemplateType == "E")
                {
                    var eqList = itemCache.Items<EquipmentListType>();
                    // The equipment list name is looked up in the item cache by
                    // EquipmentListTypeId. If no entry matches, the null-conditional gives null
                    // and the label ends in " - " followed by the number.
                    roomName = Language.GetLang("LANG_TEMPLATE") + " - " + eqList.FirstOrDefault(i => i.Id == Item.EquipmentListTypeId)?.Name;
                }
                else
                {
                    roomName = Language.GetLang("LANG_STANDARD_ROOM");
                }

                return roomName + " " + Item.RoomFunctionNumber;
            }
        }

        public override string SubTitle
        {
            get { return ExternalItem?.Label; }
        }

        public override bool IsReadOnly
        {
            // With no item selected, the provider reports itself as read-only.
            get { return Item?.IsReadOnly(userPermission) ?? true; }
        }

        /// <summary>
        /// The order of checks matters. A base read-only result always wins. The note row is then
        /// decided only by CanEditRoomNote, so the note can stay editable even when IsReadOnly is
        /// true. After that, a pending property action can lock a row, and every remaining row
        /// follows the item-level IsReadOnly.
        /// </summary>
        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            if (base.IsPropertyReadOnly(definition))
            {
                return true;
            }

            if (Equals(definition, noteAttribute))
            {
                return !userPermission.CanEditRoomNote();
            }

            if (PropertyActions != null && PropertyActions.Any(i => i.TargetDefinition.Equals(definition) && i.PropertyShouldNowBeReadOnly))
            {
                return true;
            }

            return IsReadOnly;
        }

        protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
        {
            var collection = new DisplayablePropertiesGroupCollection();
            // The constructor check guarantees that this cast succeeds.
            var roomMapper = (RoomTemplatePropertyMapper)roomPropertyMapper;

            //Details
            var attributeGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STANDARDROOM_DETAILS"));
            attributeGroup.AddRow(roomMapper.GetProperty(i => i.RoomFunctionNumber));
            attributeGroup.AddRow(roomMapper.GetProperty(i => i.Name));
            var desc = roomMapper.GetProperty(i => i.Description);
            desc.OverrideControlType(ControlType.Text);
            attributeGroup.AddRow(desc);
            // Kept in a field so IsPropertyReadOnly can recognise the note row and apply the
            // note-specific permission to it.
            noteAttribute = roomMapper.GetProperty(i => i.Note);
            noteAttribute.OverrideControlType(ControlType.RichText);
            attributeGroup.AddRow(noteAttribute);
            attributeGroup.AddRow(roomMapper.GetProperty(i => i.ProgramArea));

            foreach (var definition in roomMapper.GetExtraPropertyDefinitions<RoomTemplateCoreValue>())
            {
                attributeGroup.AddRow(definition);
            }

            collection.AddGroup(attributeGroup);

            //Zones
            if (Item.TemplateType != "E")
            {
                // Builds one ComboBox per room group type, sorted by name. Its choices come from
                // the settings for that type, and an empty choice is included so a zone can be
                // cleared.
                var zonesGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_ZONES") + " " + Language.GetLang("LANG_FOLLOWS_RDS_ATTACHMENT"));
                foreach (var roomGroupType in roomPropertyMapperSettings.RoomGroupTypes.OrderBy(x => x.Name))
                {
                    var roomGroupAttributeDefinition = roomMapper.GetExtraRelatedPropertyDefinition<RoomGroup>(roomGroupType.Id).AsProxy();
                    roomGroupAttributeDefinition.ControlType = ControlType.ComboBox;
                    roomGroupAttributeDefinition.ValueChoices = roomPropertyMapperSettings.GetRoomGroupsForRoomGroupType(roomGroupType).ToList<object>();
                    roomGroupAttributeDefinition.DisplayMemberPath = "Name";
                    roomGroupAttributeDefinition.Label = roomGroupType.Name;
                    roomGroupAttributeDefinition.IncludeEmptyValueChoice = true;
                    zonesGroup.AddRow(roomGroupAttributeDefinition);
                }

                collection.AddGroup(zonesGroup);
            }

            //Codings
            var codingsGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));
            foreach (var classificationType in roomPropertyMapperSettings.ClassificationTypes)
            {
                // Each classification type becomes a command row labelled "coding" when the type
                // gives numbers, and "classification" otherwise. The command passes the clicked
                // GUI element on to SetClassification, and the row shows the entry's DisplayValue.
                var linkedClassificationGui = DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(
                    classificationType,
                    roomMapper,
                    classificationType.Name,
                    classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                    new DelegateCommand(guiElement => SetClassification(classificationType, guiElement)),
                    i => i.DisplayValue);

                codingsGroup.AddRow(linkedClassificationGui);
            }

            collection.AddGroup(codingsGroup);

            //Status
            var statusTypes = roomPropertyMapperSettings.StatusTypes;
            // With no status types configured, the status group is left out entirely.
            if (statusTypes.Any())
            {
                var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));

                foreach (var statusType in statusTypes)
                {
                    var extraSelectorMapper = roomMapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id);
                    var dropdown = extraSelectorMapper.ExposeAsAttribute;
                    // For sequential status types, only admins get the empty choice and so can
                    // clear the status. Non-sequential types always offer the empty choice.
                    dropdown.OverrideIncludeEmptyValueChoice(statusType.IsSequential ? userPermission.IsAdmin : true);
                    // The default setter is replaced, so every dropdown change goes through the
                    // validation and refresh in OnUpdateClassificationStatus.
                    OverrideSetValue(dropdown, (def, room, value) => OnUpdateClassificationStatus(room, def, value));

                    statusGroup.AddRow(dropdown);
                }

                collection.AddGroup(statusGroup);
            }

            // Composite attributes are appended after all the fixed groups, so they appear last.
            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties<RoomTemplate>(roomMapper, collection, itemCache, typeof(RoomTemplate));

            return collection;
        }

        /// <summary>
        /// Only DbRelationOptions definitions are validated, and an invalid value is silently
        /// dropped. Any other definition is written directly. After the value is set, definitions
        /// that support it refresh their option lists for this template, so dependent choices
        /// reflect the new value.
        /// </summary>
        private void OnUpdateClassificationStatus(RoomTemplate roomTemplate, AttributeDefinition def, object value)
        {
            if (def is DbRelationOptionsAttributeDefinition<RoomTemplate, ClassificationEntry> && !ValidateClassificationValue((DbRelationOptionsAttributeDefinition<RoomTemplate, ClassificationEntry>)def, value))
            {
                return;
            }
            roomTemplate.SetValue(def, value);

            if (def is IRefreshValueOptions)
            {
                ((IRefreshValueOptions)def).RefreshValueOptions(new[] { roomTemplate });
            }
        }

        /// <summary>
        /// A null value is accepted straight away only when the row offers an empty choice.
        /// Otherwise the value must appear in def.Options. Example: clearing a sequential status as
        /// a non-admin reaches the Contains check with null, and the value is accepted only if
        /// Options contains null.
        /// </summary>
        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<RoomTemplate, ClassificationEntry> def, object value)
        {
            if (def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
            {
                return true;
            }

            if (!def.Options.Contains(value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called back by the classification dialog. A missing button or a null classification
        /// leaves the row unchanged; otherwise the selected entry is handed to the button as its
        /// command result.
        /// </summary>
        private void AssignClassification(object parameter, ClassificationEntry classification)
        {
            if (parameter == null || classification == null)
            {
                return;
            }

            var guiButton = (GuiElementButton) parameter;
            guiButton.SetCommandResult(classification);
        }

        private void SetClassification(ClassificationType classificationType, object guiElement)
        {
            // Opens the single-selection dialog for this classification type at ReadWrite
            // permission level, and routes the chosen entry back to the button that was clicked.
            legacyDialog.ClassificationSingle(classificationType, classification => AssignClassification(guiElement, classification), PermissionLevel.ReadWrite);
        }
    }
}
