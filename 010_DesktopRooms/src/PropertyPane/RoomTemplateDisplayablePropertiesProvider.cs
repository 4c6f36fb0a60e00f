/*
 * Builds the property pane content for a room template. This includes an icon, a read-only flag
 * from the item's own permission check, a label built from the template type and room function
 * number, and a subtitle with creation and update details. The grouped rows cover room details
 * with core values, zone relations for non-equipment templates, one classification button per
 * configured classification type, and one status choice per configured status type. Classification
 * buttons open a single-selection dialog through SetClassification, and the chosen entry is
 * written back to the button by AssignClassification. Status edits go through
 * OnUpdateClassificationStatus, which validates the value before storing it and then refreshes the
 * option lists.
 */
using Desktop.Common;
using Desktop.Rooms.Commands;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;
using Desktop.Common.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using Desktop.Common.DynGui.GuiElements;
using Infrastructure.Extensions;
using Frontend.WPF.Icons;
using IItemCache = Domain.Services.IItemCache;
namespace Desktop.Rooms.PropertyPane
{
    public class RoomTemplateDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<RoomTemplate>
    {
        private readonly IUserPermission userPermission;
        private readonly IItemCache itemCache;
        private readonly ILegacyDialog legacyDialog;
        private readonly IIconHelper iconHelper;

        public RoomTemplateDisplayablePropertiesProvider(ISqlExecuterWithParams executer, 
                                                         IUserPermission userPermission,
                                                         ILegacyDialog legacyDialog,
                                                         IIconHelper iconHelper,
                                                         IItemCache itemCache,
                                                         IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.itemCache = itemCache;
            this.legacyDialog = legacyDialog;
            this.iconHelper = iconHelper;
        }

        public override object Icon
        {
            get { return iconHelper.GetIcon("RoomTemplateIcon"); }
        }

        public override bool IsReadOnly
        {
            get { return Item.IsReadOnly(userPermission); }
        }

        public override string Label
        {
            get 
            {
                string postfix;
                // Template type "R" shows the template and RFP captions, "E" shows the equipment
                // list type name, and any other value, including null, counts as a standard room.
                if (Item.TemplateType == "R")
                {
                    postfix = Language.GetLang("LANG_TEMPLATE") + " - " + Language.GetLang("LANG_RFP");
                }
                else if (Item.TemplateType == "E")
                {
                    var equipmentListTypes = itemCache.Items<EquipmentListType>();
                    // The equipment list type is found in the item cache by id. If none matches,
                    // the null-conditional yields null and the label ends in " - " with no name.
                    // For example, a matching type "Lab" and room function number "101" give the
                    // template caption, " - Lab", a space, and "101".
                    postfix = Language.GetLang("LANG_TEMPLATE") + " - " + equipmentListTypes.FirstOrDefault(i => i.Id == Item.EquipmentListTypeId)?.Name;
                }
                else
                {
                    postfix = Language.GetLang("LANG_STANDARD_ROOM");
                }
                
                return postfix + " " + Item.RoomFunctionNumber;
            }
        }

        public override string SubTitle
        {
            get
            {
                var mapper = (RoomTemplatePropertyMapper)LegacyItemPropertyMapperFactory.Create<RoomTemplate>();
                var updateByProperty = mapper.UpdatedByProperty;
                var updatedProperty = mapper.UpdatedProperty;

                // The subtitle stays empty unless the creation date is set, a creator exists, and
                // both update attributes are present on the item. This prevents a half-filled text
                // and the null dereference of CreatedBy.
                if (Item.Created == DateTime.MinValue || 
                    Item.CreatedBy == null ||
                    !Item.HasAttribute(updatedProperty) ||
                    !Item.HasAttribute(updateByProperty))
                {
                    return string.Empty;
                }

                // The subtitle has two lines: the created caption, date and creator's full name;
                // then the updated caption, update value and updater value.
                var format = "{0} {1} {2}\n{3} {4} {5}";

                return format.FormatWith(Language.GetLang("LANG_CREATED"), Item.Created, Item.CreatedBy.FullName, Language.GetLang("LANG_UPDATED"), Item.GetValue(updatedProperty), Item.GetValue(updateByProperty));
            }
        }

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            var propertyMapper = LegacyItemPropertyMapperFactory.Create<RoomTemplate>();
            var definitions = GetDisplayablePropertiesGroupCollection().Definitions;
            // The base properties of the mapper related through CreatedBy are appended after all
            // group rows. They therefore appear in the flat list but in no group.
            var roleProperties = ((IItemPropertyMapper)propertyMapper.GetRelatedMapper(x => x.CreatedBy)).GetBaseProperties();
            return definitions.Concat(roleProperties).ToList();
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<RoomTemplate> propertyMapper)
        {
            // This overload needs a RoomTemplatePropertyMapper for its Settings and extra
            // definitions. Any other mapper type, including null, raises ArgumentException.
            var mapper = propertyMapper as RoomTemplatePropertyMapper;
            if (mapper == null)
            {
                throw new ArgumentException("propertyMapper");
            }

            var propertyGroups = new DisplayablePropertiesGroupCollection();

            var roomTemplateGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STANDARDROOM_DETAILS"));
            roomTemplateGroup.AddRow(mapper.GetProperty(x => x.RoomFunctionNumber));
            roomTemplateGroup.AddRow(mapper.GetProperty(x => x.Name));
            var roomTemplateDescription = mapper.GetProperty(x => x.Description);
            // Description is shown as multi-line text and Note as rich text, overriding the
            // mapper's default controls.
            roomTemplateDescription.OverrideControlType(ControlType.MultiLineText);
            roomTemplateGroup.AddRow(roomTemplateDescription);
            var roomTemplateNote = mapper.GetProperty(x => x.Note);
            roomTemplateNote.OverrideControlType(ControlType.RichText);
            roomTemplateGroup.AddRow(roomTemplateNote);
            roomTemplateGroup.AddRow(mapper.GetProperty(x => x.ProgramArea));

            // Each core value extra definition becomes its own row at the end of the details
            // group, after ProgramArea.
            foreach (var coreValue in mapper.GetExtraPropertyDefinitions<RoomTemplateCoreValue>())
            {
                roomTemplateGroup.AddRow(coreValue);
            }
            propertyGroups.AddGroup(roomTemplateGroup);

            // Equipment templates ("E") get no zone group. For every other type, the group holds
            // each RoomTemplate-to-RoomGroup relation property and is added even when that list is
            // empty.
            if (Item.TemplateType != "E")
            {
                var zoneProperties = mapper.GetAllProperties().OfType<DbRelationOptionsAttributeDefinition<RoomTemplate, RoomGroup>>().Cast<AttributeDefinition>().ToList();

                    var zoneGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_ZONES") + " " + Language.GetLang("LANG_FOLLOWS_RDS_ATTACHMENT"));
                    zoneProperties.ForEach(d => zoneGroup.AddRow(d));
                    propertyGroups.AddGroup(zoneGroup);
            }

            // classification
            var classificationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));
            // One row is created per classification type in the mapper settings. The caption is
            // "coding" for number-giving types and "classification" otherwise. The foreach
            // variable is captured per iteration, so each button's command opens the dialog for
            // its own type.
            foreach (var classificationType in mapper.Settings.ClassificationTypes)
            {
                var commandValue = DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType,mapper, classificationType.Name,
                    classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                    new DelegateCommand(guiElement => SetClassification(classificationType, guiElement)),
                    classification => classification.DisplayValue);

                classificationGroup.AddRow(commandValue);
            }
            propertyGroups.AddGroup(classificationGroup);

            // status 
            var statusTypes = mapper.Settings.StatusTypes;
            // The status group is added only when at least one status type is configured.
            if (statusTypes.Any())
            {
                var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));
                foreach (var status in statusTypes)
                {
                    var collection = mapper.GetExtraRelatedMapper<ClassificationEntry>(status.Id).ExposeAsAttribute;
                    // An empty choice is offered when the status is not sequential, or for any
                    // status when the user is an admin. A non-admin therefore cannot pick an empty
                    // value for a sequential status.
                    collection.OverrideIncludeEmptyValueChoice(!status.IsSequential || userPermission.IsAdmin);
                    // The default setter is replaced so that every status change passes through
                    // validation and option refresh.
                    OverrideSetValue(collection, (def, room, value) => OnUpdateClassificationStatus(room, def, value));
                    statusGroup.AddRow(collection);
                }
                propertyGroups.AddGroup(statusGroup);
            }

            return propertyGroups;
        }

        /// <summary>
        /// The method does nothing when there is no target element or the dialog returned no
        /// selection. A non-null parameter must be a GuiElementButton, or the cast throws.
        /// </summary>
        private static void AssignClassification(object parameter, ClassificationEntry classification)
        {
            if (parameter == null || classification == null)
            {
                return;
            }
            var button = (GuiElementButton)parameter;
            button.SetCommandResult(classification);
        }

        /// <summary>
        /// A rejected value is dropped silently, with no exception, leaving the template unchanged.
        /// After a value is stored, definitions that support refreshing rebuild their options for
        /// this one template.
        /// </summary>
        private void OnUpdateClassificationStatus(RoomTemplate roomTemplate, AttributeDefinition def, object value)
        {
            var definition = def as DbRelationOptionsAttributeDefinition<RoomTemplate, ClassificationEntry>;
            if (def != null && !ValidateClassificationValue(definition, value))
            {
                return;
            }

            roomTemplate.SetValue(def, value);            
            var refreshableDef = def as IRefreshValueOptions;
            if (def is IRefreshValueOptions)
            {
                refreshableDef.RefreshValueOptions(new[] { roomTemplate });
            }
        }

        /// <summary>
        /// Null passes only when the definition offers an empty choice. Any other value, and null
        /// otherwise, must be among the definition's current Options.
        /// </summary>
        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<RoomTemplate, ClassificationEntry> def, object value)
        {
            if(def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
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
        /// The dialog is opened at read permission level. Its callback hands the chosen entry,
        /// possibly null, to AssignClassification together with the element that triggered the
        /// command.
        /// </summary>
        private void SetClassification(ClassificationType classificationType, object guiElement)
        {
            Action<ClassificationEntry> afterClassificationWasSelect =
                classification => AssignClassification(guiElement, classification);

            legacyDialog.ClassificationSingle(classificationType, afterClassificationWasSelect, Domain.PermissionLevel.Read);
        }
    }
}
