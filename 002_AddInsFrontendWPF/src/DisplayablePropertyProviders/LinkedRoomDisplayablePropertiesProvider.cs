/*
 * Builds the property pane for a linked Room and handles its save hooks.
 * DoBuildDisplayableProperties lays out the groups (names and numbers, note, zones,
 * classification, status, measures, composite attributes) and registers property actions that tie
 * description and drawing name to the room name. ValidateChangesBeforeSave asks the user to
 * confirm a room name that is not yet known. PerformPostSaveActions then collects the saved name,
 * description and drawing name, and InsertDescriptionAndDrawingName adds missing catalogue
 * entries. The settings object is shared state: its RoomNames, RoomNameDescriptions and
 * RoomDrawingNames lists supply combo box choices and are appended to after saves, with each
 * addition announced through the mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Rooms;
using Desktop.Rooms.PropertyPane.PropertyChangedActions;
using Desktop.Systems;
using Domain;
using Domain.Services.Rooms;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Converters;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Icons;
using Frontend.WPF.Property;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Desktop;
using Ninject;
using Infrastructure.Extensions;
using Languages;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    /// <summary>
    /// Abstract pane provider for a room; the base class's Item is the room being shown and edited.
    /// </summary>
    public abstract class LinkedRoomDisplayablePropertiesProvider : LinkedItemDisplayablePropertiesProviderBase<Room>
    {
        private readonly Mediator scope;
        private readonly IIconHelper iconHelper;
        private readonly RoomPropertyMapper roomPropertyMapper;
        private readonly IRoomDisplayablePropertyMapperSettings roomDisplayablePropertyMapperSettings;
        private readonly IRoomNameDescriptionService roomNameDescriptionService;
        private readonly IRoomDrawingNameService roomDrawingNameService;
        private readonly IMessageBoxService messageBox;
        private readonly IUnitTypeManager unitTypeManager;
        private readonly IItemCache itemCache;
        private readonly ILegacyDialog legacyDialog;
        /// <summary>
        /// Read once from user preferences at construction; when true, the name or description
        /// field becomes a pick-only combo box instead of an editable one. Both default to false,
        /// so the fields stay editable unless the preference is set.
        /// </summary>
        private readonly bool disableEditRoomNames;
        private readonly bool disableEditRoomNameDescriptions;

        protected LinkedRoomDisplayablePropertiesProvider(
            Mediator scope,
            IIconHelper iconHelper,
            IItemPropertyMapper<Room> roomPropertyMapper,
            IDbItemBuilder<Room> itemBuilder,
            IRoomDisplayablePropertyMapperSettings roomDisplayablePropertyMapperSettings,
            IUserPermission userPermission,
            IUserPreferenceService userPreferenceService,
            IRoomNameDescriptionService roomNameDescriptionService,
            IRoomDrawingNameService roomDrawingNameService,
            IMessageBoxService messageBox,
            IUnitTypeManager unitTypeManager, 
            IItemCache itemCache,
            ILegacyDialog legacyDialog, 
            ISyncDirectionIconFactory syncDirectionIconFactory, 
            ILinkedItemAttributeConfigurationProvider configProvider)
            : base(itemBuilder, syncDirectionIconFactory, configProvider)
        {
            // The interface is accepted but the concrete RoomPropertyMapper is needed for
            // GetPropertyRecursiveById, the extra property definitions and Settings; any other
            // implementation is rejected here before any field is assigned.
            var roomProp = roomPropertyMapper as RoomPropertyMapper;
            if (roomProp == null)
            {
                throw new ArgumentException("Must provide actual RoomPropertyMapper", "roomPropertyMapper");
            }

            this.UserPermission = userPermission;
            this.scope = scope;
            this.iconHelper = iconHelper;
            this.roomPropertyMapper = roomProp;
            this.roomDisplayablePropertyMapperSettings = roomDisplayablePropertyMapperSettings;
            this.roomNameDescriptionService = roomNameDescriptionService;
            this.roomDrawingNameService = roomDrawingNameService;
            this.messageBox = messageBox;
            this.unitTypeManager = unitTypeManager;
            this.itemCache = itemCache;
            this.legacyDialog = legacyDialog;
            // Preference changes made after this point are not seen by this instance, because both
            // flags are only read here.
            this.disableEditRoomNames = userPreferenceService.GetPreferenceBool("disable-edit-roomnames", false);
            this.disableEditRoomNameDescriptions = userPreferenceService.GetPreferenceBool("disable-edit-roomname-description", false);
        }

        public override object Icon
        {
            get
            {
                return iconHelper.GetIcon("RoomIcon");
            }
        }

        public override string Label
        {
            get
            {
                // With RoomFunctionNumber "A1", Number "012" and Name "Office", the parts join to
                // "A1 / 012", and the label is the localized room word followed by " A1 / 012
                // Office".
                var roomFullString = StringExtensions.JoinNoEmpty(new[] { Item.RoomFunctionNumber, Item.Number }, " / ");
                var roomLabel = Languages.Language.GetLang("LANG_ROOM");
                return roomLabel + " " + roomFullString + " " + Item.Name;
            }
        }
        public override bool IsReadOnly
        {
            get
            {
                // A missing Item counts as read-only; otherwise the room decides from the current
                // user's permission.
                return Item?.IsReadOnly(UserPermission) ?? true;
            }
        }

        public IUserPermission UserPermission { get; }

        /// <summary>
        /// A property is read-only if the base says so, the room is deleted, a registered property
        /// action targeting this definition currently asks for read-only, or the whole item is
        /// read-only. The checks short-circuit in that order.
        /// </summary>
        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            if (base.IsPropertyReadOnly(definition)) return true;

            if (Item.Deleted) return true;

            if (PropertyActions != null && PropertyActions.Any(i => i.TargetDefinition.Equals(definition) &&
                                                                    i.PropertyShouldNowBeReadOnly)) return true;

            return IsReadOnly;
        }

        public override bool ValidateChangesBeforeSave(IEnumerable<IProperty> properties)
        {
            if (!base.ValidateChangesBeforeSave(properties)) return false;

            // Only properties whose definition equals the mapper's Name definition are checked;
            // All yields true when there is none, so a save without a name property passes this
            // step.
            var nameProp = Mapper.GetProperty(x => x.Name);

            return properties.Where(i => i.Definition.Equals(nameProp))
                            .All(i => ValidateRoomNameChangesBeforeSave((string)i.Value, i.HasChanged));
        }

        public override void PerformPostSaveActions(IEnumerable<IProperty> properties, bool itemIsNew = false)
        {
            // Name, description and drawing name definitions are looked up from the Room mapper so
            // each incoming property can be matched by definition equality.
            var mapper = DbItemMapperManager.GetInstance<Room>();
            var nameProp = mapper.GetProperty(x => x.Name);
            var descriptionProp = mapper.GetProperty(x => x.Description);
            var drawingNameProp = mapper.GetProperty(x => x.DrawingName);
            var roomName = (string) null;
            var description = (string) null;
            var drawingName = (string) null;
            var descHasChanged = false;
            var drawingNameHasChanged = false;

            foreach (var property in properties)
            {
                var propertyDefinition = property.Definition;

                //1) get the New Room Name

                if (propertyDefinition.Equals(nameProp) && !string.IsNullOrWhiteSpace((string)property.Value))
                {
                    // Blank or whitespace names are ignored, so roomName stays null and no inserts
                    // happen below.
                    roomName = (string)property.Value;
                }

                //  2) Get a new RoomNameDescription (if user changed it or if it is a "new" Room Item

                if (propertyDefinition.Equals(descriptionProp) && !string.IsNullOrWhiteSpace((string)property.Value))
                {
                    description = (string)property.Value;
                    // The description counts as changed if either the saved property or the room's
                    // own description attribute reports a change.
                    descHasChanged = property.HasChanged || Item.GetAttribute(descriptionProp).HasChanged;
                }

                //  3) Get a new Drawing Name (if user changed it or if it is a "new" Room Item

                if (propertyDefinition.Equals(drawingNameProp) && !string.IsNullOrWhiteSpace((string)property.Value))
                {
                    drawingName = (string)property.Value;
                    // Same rule as the description: a change on either the saved property or the
                    // room's attribute sets the flag.
                    drawingNameHasChanged = property.HasChanged || Item.GetAttribute(drawingNameProp).HasChanged;
                }
            }

            //Now start evaluating Database Inserts

            if (!string.IsNullOrEmpty(roomName))
            {
                // Runs only with a non-empty name. A blank description or drawing name stays null,
                // and InsertDescriptionAndDrawingName skips that part.
                InsertDescriptionAndDrawingName(itemIsNew, description, descHasChanged, drawingName, drawingNameHasChanged, roomName);
            }
        }

        /// <summary>
        /// Groups are added to the collection in a fixed order, which is the order they appear in
        /// the pane; optional groups (classification, status) are left out when their type lists
        /// are empty.
        /// </summary>
        protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
        {
            DisplayablePropertiesGroupCollection allGroups = new DisplayablePropertiesGroupCollection();
            RoomPropertyMapper mapper = this.roomPropertyMapper;

            DisplayablePropertiesGroup namesAndNumbersGroup = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_NAMES_AND_NUMBERS"));
            RoomPropertyMapper roomPropertyMapper = mapper;

            namesAndNumbersGroup.AddRow(roomPropertyMapper.GetProperty(x => x.RoomFunctionNumber));
            roomPropertyMapper = mapper;
            AttributeDefinition attributeDefinition1 = roomPropertyMapper.GetProperty(x => x.Name);
            // The name choices come from the preloaded RoomNames list, and the same list gains new
            // names in InsertDescriptionAndDrawingName after a save.
            attributeDefinition1.OverrideControlType(disableEditRoomNames ? ControlType.ComboBox : ControlType.ComboBoxEditable);
            // do not run LINQ-query again; simply read the collection from preloaded settings
            attributeDefinition1.OverrideValueChoices(roomDisplayablePropertyMapperSettings.RoomNames.Select(i => i.Name).Cast<object>().ToList());
            namesAndNumbersGroup.AddRow(attributeDefinition1);

            DisplayableAttributeDefinitionProxy definitionProxy = mapper.GetProperty(x => x.Description).AsProxy();
            // Description is shown through a proxy with its own control type and an empty choice
            // list rather than the mapper's own choices.
            definitionProxy.ControlType = disableEditRoomNameDescriptions ? ControlType.ComboBox : ControlType.ComboBoxEditable;
            definitionProxy.ValueChoices = new List<object>();

            namesAndNumbersGroup.AddRow(definitionProxy);

            roomPropertyMapper = mapper;
            

            namesAndNumbersGroup.AddRow(roomPropertyMapper.GetProperty(x => x.Number));
            roomPropertyMapper = mapper;
            namesAndNumbersGroup.AddRow(roomPropertyMapper.GetProperty(x => x.UserRoomNumber));
            namesAndNumbersGroup.AddRow(mapper.GetPropertyRecursiveById("drawing_no"));
            roomPropertyMapper = mapper;

            AttributeDefinition drawingNameProperty = roomPropertyMapper.GetProperty(x => x.DrawingName);
            namesAndNumbersGroup.AddRow(drawingNameProperty);

            // PropertyActions comes from the base class; each call of this method adds one of each
            // action below to that list.
            IList<IPropertyAction> propertyActions = PropertyActions;
            roomPropertyMapper = mapper;
            AttributeDefinition attributeName = roomPropertyMapper.GetProperty(x => x.Name);
            roomPropertyMapper = mapper;
            AttributeDefinition attributeDescription = roomPropertyMapper.GetProperty(x => x.Description);

            // When the name changes, this action receives the name-description catalogue to work
            // with the description field.
            propertyActions.Add(new UpdateDescriptionOnNameChange(
                    attributeName,
                    attributeDescription,
                    roomDisplayablePropertyMapperSettings.RoomNameDescriptions));

            // The drawing-name action gets the whole mapper and the drawing-name catalogue, since
            // it reacts to name or description changes.
            PropertyActions.Add(new UpdateDrawingNameOnNameOrDescriptionChange(mapper, roomDisplayablePropertyMapperSettings.RoomDrawingNames));

            foreach (var extraProperty in mapper.GetExtraPropertyDefinitions<RoomCoreValue>())
            {
                namesAndNumbersGroup.AddRow(extraProperty);
            }

            allGroups.AddGroup(namesAndNumbersGroup);

            DisplayablePropertiesGroup noteGroup = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_NOTE"));
            DisplayableAttributeDefinitionProxy noteProperty = new DisplayableAttributeDefinitionProxy(
                mapper.GetProperty(x => x.Note))
                {
                    Label = string.Empty,
                    ControlType = ControlType.MultiLineText
                };
            noteGroup.AddRow(noteProperty);
            allGroups.AddGroup(noteGroup);

            DisplayablePropertiesGroup zonesGroup = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_ZONES"));
            // One combo box per room group type, labelled with the type's name and listing that
            // type's groups. The empty choice lets the user set no zone, and the field is
            // read-only when the room's mapping for that type has Source "t".
            foreach (var roomGroupType in roomDisplayablePropertyMapperSettings.RoomGroupTypes)
            {
                RoomGroupRoomMap containedItem = Item.GetContainedItem<RoomGroupRoomMap>(roomGroupType.Id);

                DisplayableAttributeDefinitionProxy zoneProperty = mapper.GetExtraRelatedPropertyDefinition<RoomGroup>(roomGroupType.Id).AsProxy();
                zoneProperty.ControlType = ControlType.ComboBox;
                zoneProperty.ValueChoices = roomDisplayablePropertyMapperSettings.GetRoomGroupsForType(roomGroupType).Cast<object>().ToList<object>();
                zoneProperty.DisplayMemberPath = "Name";
                zoneProperty.Label = roomGroupType.Name;
                zoneProperty.IsReadOnly = containedItem?.Source == "t";
                zoneProperty.IncludeEmptyValueChoice = true;
                zonesGroup.AddRow(zoneProperty);
            }
            allGroups.AddGroup(zonesGroup);

            // Classification rows are command buttons: clicking opens the classification dialog
            // through SetClassification, and the chosen entry is shown by its DisplayValue.
            // Number-giving types use the coding label instead of the classification label.
            List<ClassificationType> classificationTypes = mapper.Settings.ClassificationTypes.AsList<ClassificationType>();

            if (classificationTypes.Any<ClassificationType>())
            {
                DisplayablePropertiesGroup classificationGroup = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_CLASSIFICATION"));

                foreach (ClassificationType classificationType in classificationTypes)
                {
                    RoomClassificationMap containedItem = Item.GetContainedItem<RoomClassificationMap>(classificationType.Id);
                    AttributeDefinition definition = DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(
                        classificationType, mapper, classificationType.Name, 
                        classificationType.IsNumberGiving ? Languages.Language.GetLang("LANG_CODING") : Languages.Language.GetLang("LANG_CLASSIFICATION"), 
                        new DelegateCommand(guiElement => this.SetClassification(classificationType,
                        guiElement)), i => i.DisplayValue);
                    // As with zones, a classification whose mapping has Source "t" cannot be
                    // changed here.
                    definition.OverrideIsReadOnly(containedItem?.Source == "t");
                    classificationGroup.AddRow(definition);
                }

                allGroups.AddGroup(classificationGroup);
            }

            #region status

            List<ClassificationType> statusTypes = mapper.Settings.StatusTypes.AsList<ClassificationType>();

            if (statusTypes.Any<ClassificationType>())
            {
                DisplayablePropertiesGroup statusGroup = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_STATUS"));

                foreach (ClassificationType statusType in statusTypes)
                {
                    AttributeDefinition definition = mapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id).ExposeAsAttribute;
                    // An empty status is offered unless the type is sequential and the user is not
                    // an admin. Every value set on a status row is routed through
                    // OnUpdateClassificationStatus instead of being written directly.
                    definition.OverrideIncludeEmptyValueChoice(!statusType.IsSequential || this.UserPermission.IsAdmin);
                    OverrideSetValue(definition, (def, room, value) => OnUpdateClassificationStatus(room, def, value));
                    statusGroup.AddRow(definition);
                }

                allGroups.AddGroup(statusGroup);
            }

            #endregion status

            DisplayablePropertiesGroup measuresGroup = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_SQMS_AND_MEASURES"));

            measuresGroup.AddRow(mapper.GetProperty(x => x.ProgramArea));
            measuresGroup.AddRow(mapper.GetPropertyRecursiveById(RoomPropertyMapperIds.ProgrammedGrossArea));
            measuresGroup.AddRow(mapper.GetProperty(x => x.DesignedArea));
            measuresGroup.AddRow(mapper.GetPropertyRecursiveById("treatment_height"));
            measuresGroup.AddRow(mapper.GetPropertyRecursiveById("treatment_circumference"));

            // Each configured measurement field becomes a row holding its value and, when the unit
            // type manager knows its data type, a label with the unit symbol. For example, a field
            // whose unit symbol is "m" shows the value followed by "m"; with no unit info the row
            // has only the value.
            foreach (var roomMeasurementField in roomDisplayablePropertyMapperSettings.RoomMeasurementFields)
            {
                var measurementProperty = mapper.GetExtraPropertyDefinition<RoomMeasurementValue>(roomMeasurementField.Id);
                var row = new DisplayablePropertiesRow();
                row.Fields.Add(measurementProperty);
                UnitTypeInfo unitTypeInfo = unitTypeManager.GetUnitTypeInfo(roomMeasurementField.DataType);

                if (unitTypeInfo != null)
                {
                    row.Fields.Add(new LabelProperty(unitTypeInfo.Symbol));
                }

                measuresGroup.AddRow(row);
            }

            allGroups.AddGroup(measuresGroup);

            // Composite attributes are appended after all the groups built above.
            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties<Room>(mapper, allGroups, itemCache, typeof(Room));

            return allGroups;
        }

        /// <summary>
        /// Null button or null entry does nothing. The parameter must be a GuiElementButton; any
        /// other object makes the cast throw InvalidCastException.
        /// </summary>
        private static void AssignClassification(object parameter, ClassificationEntry classification)
        {
            if (parameter == null || classification == null)
            {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(classification);
        }

        /// <summary>
        /// The dialog is opened at Read permission level, and its callback passes the chosen entry
        /// back to the button that started it.
        /// </summary>
        private void SetClassification(ClassificationType classificationType, object guiElement)
        {
            this.legacyDialog.ClassificationSingle(classificationType, catagory =>
            {
                AssignClassification(guiElement, catagory);
            }, PermissionLevel.Read);
        }

        /// <summary>
        /// Three independent steps: room name, description, drawing name. A new room name is not
        /// passed to a service here. It is only added to the settings list, and a RoomName Add
        /// event is fired with that list. Descriptions and drawing names are created through their
        /// services first.
        /// </summary>
        private void InsertDescriptionAndDrawingName(bool itemIsNew, string description, bool descHasChanged, string drawingName, bool drawingNameChanged, string name)
        {
            if (roomDisplayablePropertyMapperSettings.RoomNames.All(i => i.Name != name))
            {
                roomDisplayablePropertyMapperSettings.RoomNames.Add(new RoomName
                {
                    Name = name
                });

                scope.For<RoomName>().Add
                     .FireAfter(roomDisplayablePropertyMapperSettings.RoomNames);
            }

            // A description is offered only if it changed or the room is new, is not blank, the
            // name and description pair is not already in the catalogue, and the user confirms. It
            // joins the list only if the service reports success.
            if ((descHasChanged || itemIsNew) && !string.IsNullOrWhiteSpace(description))
            {
                if (!roomDisplayablePropertyMapperSettings.RoomNameDescriptions.Any(i => i.Description == description && i.Name == name) &&
                    new WpfUtilWrapper().Confirm(Languages.Language.GetLang("LANG_ADD_ROOMDESCRIPTION"), Languages.Language.GetLang("LANG_ROOMNAME")))
                {
                    var t = new RoomNameDescription
                    {
                        Name = name,
                        Description = description
                    };

                    if (roomNameDescriptionService.CreateRoomNameDescription(t))
                    {
                        roomDisplayablePropertyMapperSettings.RoomNameDescriptions.Add(t);
                        scope.For<RoomNameDescription>().Add.FireAfter(
                             roomDisplayablePropertyMapperSettings.RoomNameDescriptions);
                    }
                }
            }

            if ((drawingNameChanged || itemIsNew) && !string.IsNullOrWhiteSpace(drawingName))
            {
                // An existing entry matches when name and drawing name are equal and either the
                // descriptions are equal or the entry's description is null while the current one
                // is blank. Example: entry {Office, null, OF} matches a save of name Office, blank
                // description, drawing name OF, so no prompt appears.
                if (!roomDisplayablePropertyMapperSettings.RoomDrawingNames.Any(i => (i.Description == null && string.IsNullOrWhiteSpace(description) || i.Description == description )&&  i.Name == name && i.DrawingName == drawingName) &&
                    new WpfUtilWrapper().Confirm(Languages.Language.GetLang("LANG_ADD_DRAWING_NAME"), Languages.Language.GetLang("LANG_DRAWING_NAME")))
                {
                    var t = new RoomDrawingName
                    {
                        Name = name,
                        Description = description,
                        DrawingName = drawingName
                    };

                    // A failed create leaves the list unchanged and fires no event, so the combo
                    // choices stay in line with what the service accepted.
                    if (roomDrawingNameService.CreateRoomDrawingName(t))
                    {
                        roomDisplayablePropertyMapperSettings.RoomDrawingNames.Add(t);
                        scope.For<RoomDrawingName>().Add.FireAfter(
                             roomDisplayablePropertyMapperSettings.RoomDrawingNames);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the name changed, is not in RoomNames, and the user declines the
        /// prompt; unchanged or already known names pass silently.
        /// </summary>
        private bool ValidateRoomNameChangesBeforeSave(string name, bool nameHasChanged)
        {
            if (nameHasChanged && roomDisplayablePropertyMapperSettings.RoomNames.All(i => i.Name != name) &&
                !this.messageBox.Confirm(Languages.Language.GetLang("LANG_ADD_ROOMNAME"), Languages.Language.GetLang("LANG_ROOMNAME")))
            {
                return false;
            }

            return true;
        }

        private void OnUpdateClassificationStatus(Room room, AttributeDefinition def, object value)
        {
            // The status definition is cast to the relation-options type so its Options can be
            // checked before the value is written to the room.
            var definition = def as DbRelationOptionsAttributeDefinition<Room, ClassificationEntry>;

            if (def != null && !ValidateClassificationValue(definition, value))
                return;

            room.SetValue(def, value);

            // After the value is set, definitions that support IRefreshValueOptions recompute
            // their option lists for this room.
            if (def is IRefreshValueOptions)
            {
                ((IRefreshValueOptions)def).RefreshValueOptions(new[] { room });
            }
        }

        /// <summary>
        /// A null value is accepted only when the empty choice is enabled; otherwise it must be one
        /// of Options. Example: for a sequential type and a non-admin user, the status setup leaves
        /// the empty choice off, so null is checked against Options and fails unless Options
        /// contains null.
        /// </summary>
        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Room, ClassificationEntry> def, object value)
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
    }
}
