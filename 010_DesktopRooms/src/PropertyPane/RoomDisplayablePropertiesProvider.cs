/*
 * Builds the property pane for one Room and saves its edits.
 * GetDisplayablePropertiesGroupCollection reads a RoomPropertyMapper and the room display settings
 * and makes these groups: names and numbers, note, zones, classification, status, areas and
 * measurements, then composite attributes. While it builds them it also registers property actions
 * that link the name, description and drawing name, and it stores the note proxy.
 * IsPropertyReadOnly later reads both of these, so the groups must be built first. Save and
 * SaveMultiple wrap the base save: they ask the user to confirm a new room name, run the save,
 * then offer to add new description and drawing-name entries to the shared settings lists,
 * announcing each addition through the Mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Rooms.PropertyPane.PropertyChangedActions;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Icons;
using Frontend.WPF.Property;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Infrastructure.Units;
using Infrastructure.Data;
using Desktop.Common;
using IRoomDisplayablePropertyMapperSettings = Domain.Services.Rooms.IRoomDisplayablePropertyMapperSettings;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.PropertyPane
{
    public class RoomDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Room>
    {
        private readonly Mediator scope;

        private readonly IUserPermission userPermission;

        private readonly IRoomDisplayablePropertyMapperSettings displaySettings;

        private readonly IRoomNameDescriptionService descriptionService;

        private readonly IItemCache itemCache;

        private readonly IRoomDrawingNameService drawingNameService;

        /// <summary>
        /// Read once in the constructor from the user preferences; a later change to the preference
        /// only applies to providers created after it.
        /// </summary>
        private readonly bool disableEditRoomNames;

        private readonly bool disableEditRoomNameDescriptions;

        private readonly ILegacyDialog legacyDialog;

        private readonly IIconHelper iconHelper;

        private readonly IUnitTypeManager unitTypeManager;

        private readonly IUserPermission user;

        /// <summary>
        /// Set only while the groups are built. Until then it is null, so IsPropertyReadOnly cannot
        /// match the note and the CanEditRoomNote check does not apply.
        /// </summary>
        private DisplayableAttributeDefinitionProxy noteAttribute;

        public RoomDisplayablePropertiesProvider(Mediator scope, 
            ISqlExecuterWithParams executer, 
            IUserPermission userPermission,
            IRoomDisplayablePropertyMapperSettings displaySettings, 
            IUserPreferenceService userPreferenceService, 
            IRoomNameDescriptionService descriptionService, 
            IItemCache itemCache,
            IRoomDrawingNameService drawingNameService,
            ILegacyDialog legacyDialog, 
            IIconHelper iconHelper,
            IUnitTypeManager unitTypeManager,
            IUserPermission user,
            IItemPropertyMapperFactory itemPropertyMapperFactory) : base(executer, itemPropertyMapperFactory)
        {
            this.user = user;
            this.legacyDialog = legacyDialog;
            this.iconHelper = iconHelper;
            this.unitTypeManager = unitTypeManager;
            this.scope = scope;
            this.userPermission = userPermission;
            this.displaySettings = displaySettings;
            this.descriptionService = descriptionService;
            this.itemCache = itemCache;
            this.drawingNameService = drawingNameService;

            // Both preferences default to false, so when a key is missing the name and description
            // stay free-text fields.
            disableEditRoomNames = userPreferenceService.GetPreferenceBool("disable-edit-roomnames", false);
            disableEditRoomNameDescriptions = userPreferenceService.GetPreferenceBool("disable-edit-roomname-description", false);
        }

        public override object Icon => iconHelper.GetIcon("RoomIcon");

        /// <summary>
        /// Read-only state for the whole item comes from the room itself, judged against the
        /// permission passed to the constructor.
        /// </summary>
        public override bool IsReadOnly => Item.IsReadOnly(this.userPermission);

        public override string SubTitle
        {
            get
            {
                var mapper = LegacyItemPropertyMapperFactory.Create<Room>() as RoomPropertyMapper;

                var lastChangedByProperty = mapper.LastChangedByProperty;
                var lastChangedProperty = mapper.LastChangedProperty;
                var fullFunctionalLocation = mapper.FullFunctionalLocation;

                // Returns an empty subtitle when the creation metadata or either last-changed
                // attribute is missing. This also keeps the code from reading FullName on a null
                // CreatedBy.
                if (Item.Created == DateTime.MinValue || Item.CreatedBy == null
                    || !Item.HasAttribute(lastChangedProperty) || !Item.HasAttribute(lastChangedByProperty))
                {
                    return string.Empty;
                }

                // Three lines: the full functional location, then "created" text with the creation
                // time and creator name, then "updated" text with the last-changed value and
                // last-changed-by value.
                return string.Format(
                    "{0}\r\n{1}: {2} {3}\r\n{4}: {5} {6}",
                    Item.GetValue(fullFunctionalLocation),
                    Languages.Language.GetLang("LANG_CREATED"),
                    Item.Created,
                    Item.CreatedBy.FullName,
                    Languages.Language.GetLang("LANG_UPDATED"),
                    Item.GetValue(lastChangedProperty),
                    Item.GetValue(lastChangedByProperty));
            }
        }

        public override string Label
        {
            get
            {
                // Joins the function number and the room number with " / ". For function "12" and
                // number "0.104", a room named Office gets the label "<room text> 12 / 0.104
                // Office".
                var func = new[] {
                    Item.RoomFunctionNumber,
                    Item.Number }.JoinNoEmpty(" / ");
                return Languages.Language.GetLang("LANG_ROOM") + " " + func + " " + Item.Name;
            }
        }

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            // Adds to the group definitions the creator's base properties, last-changed-by,
            // last-changed and the full functional location, so the attributes read by SubTitle
            // are part of the definition list.
            var mapper = LegacyItemPropertyMapperFactory.Create<Room>() as RoomPropertyMapper;
            var definitions = GetDisplayablePropertiesGroupCollection().Definitions.ToList();
            definitions.AddRange(mapper.GetRelatedMapper<Room, GaltenixUser>(x => x.CreatedBy).GetBaseProperties());
            definitions.Add(mapper.LastChangedByProperty);
            definitions.Add(mapper.LastChangedProperty);
            definitions.Add(mapper.FullFunctionalLocation);

            return definitions;
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<Room> propertyMapper)
        {
            // Only a RoomPropertyMapper is accepted; any other mapper, or null, raises
            // ArgumentException.
            var mapper = propertyMapper as RoomPropertyMapper;
            if (mapper == null)
            {
                throw new ArgumentException("propertyMapper");
            }

            // Replaced on every build, so actions from an earlier build do not pile up or point at
            // old definitions.
            this.PropertyActions = new List<IPropertyAction>();
            var group = new DisplayablePropertiesGroupCollection();

            var generalPart = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_NAMES_AND_NUMBERS"));
            generalPart.AddRow(mapper.GetProperty<string>(x => x.RoomFunctionNumber));

            var roomName = mapper.GetProperty<string>(x => x.Name);
            // Either way the choices are the configured room names. When the preference is set,
            // the name is shown as a combo box instead of free text.
            roomName.OverrideControlType(disableEditRoomNames ? ControlType.ComboBox : ControlType.Text);
            roomName.OverrideValueChoices(displaySettings.RoomNames.Select(i => i.Name).Cast<object>().ToList());
            generalPart.AddRow(roomName);

            var roomDesc = mapper.GetProperty<string>(x => x.Description);
            roomDesc.OverrideControlType(disableEditRoomNameDescriptions ? ControlType.ComboBox : ControlType.Text);
            // The description starts with an empty choice list, whichever control type the
            // preference picks.
            roomDesc.OverrideValueChoices(new List<object>());
            generalPart.AddRow(roomDesc);

            generalPart.AddRow(mapper.GetProperty<string>(x => x.Number));
            generalPart.AddRow(mapper.GetProperty<string>(x => x.UserRoomNumber));
            generalPart.AddRow(mapper.GetPropertyRecursiveById("drawing_no"));

            var drawingName = mapper.GetProperty<string>(x => x.DrawingName);
            generalPart.AddRow(drawingName);

            // The first action reacts to name changes using the known name/description pairs; the
            // second reacts to name or description changes using the known drawing names.
            // IsPropertyReadOnly also checks each action's target and its
            // PropertyShouldNowBeReadOnly flag.
            this.PropertyActions.Add(new UpdateDescriptionOnNameChange(mapper.GetProperty<string>(x => x.Name), mapper.GetProperty<string>(x => x.Description), this.displaySettings.RoomNameDescriptions)); 
            this.PropertyActions.Add(new UpdateDrawingNameOnNameOrDescriptionChange(mapper, this.displaySettings.RoomDrawingNames));

            foreach (var definition in mapper.GetExtraPropertyDefinitions<RoomCoreValue>())
            {
                generalPart.AddRow(definition);
            }
            group.AddGroup(generalPart);

            var notePart = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_NOTE"));
            var note = mapper.GetProperty<string>(x => x.Note);
            // Wraps the note in a proxy with no label and a rich-text control. The instance is
            // kept so IsPropertyReadOnly can recognise it with Equals.
            this.noteAttribute = new DisplayableAttributeDefinitionProxy(note)
                                     {
                                         Label = string.Empty,
                                         ControlType = ControlType.RichText
                                     };
            notePart.AddRow(this.noteAttribute);
            group.AddGroup(notePart);

            var zonePart = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_ZONES"));
            // One combo-box row per room group type, labelled with the type name and listing that
            // type's room groups by Name. A type is skipped when the mapper has no related
            // definition for its id.
            foreach (var type in this.displaySettings.RoomGroupTypes)
            {
                var map = this.Item.GetContainedItem<RoomGroupRoomMap>(type.Id);
                var definition = mapper.GetExtraRelatedPropertyDefinition<RoomGroup>(type.Id);
                if (definition == null)
                {
                    continue;
                }

                var displayableDefinition = definition.AsProxy();
                displayableDefinition.ControlType = ControlType.ComboBox;
                displayableDefinition.ValueChoices = this.displaySettings.GetRoomGroupsForType(type).ToList<object>();
                displayableDefinition.DisplayMemberPath = "Name";
                displayableDefinition.Label = type.Name;
                // A zone row is read-only when the room's contained map for that type has Source
                // equal to "t". With no map the row stays editable.
                displayableDefinition.IsReadOnly = map?.Source == "t";
                // The empty choice lets the user clear the zone assignment.
                displayableDefinition.IncludeEmptyValueChoice = true;
                zonePart.AddRow(displayableDefinition);
            }
            group.AddGroup(zonePart);

            // The classification group is added only when at least one type exists. Each row is a
            // command attribute whose button opens the classification dialog through
            // SetClassification. Number-giving types use the coding caption.
            var classificationTypes = mapper.Settings.ClassificationTypes.AsList();
            if (classificationTypes.Any())
            {
                var classificationPart = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_CLASSIFICATION"));

                foreach (var classificationType in classificationTypes)
                {
                    var classificationRelationMap =
                        Item.GetContainedItem<RoomClassificationMap>(
                            classificationType.Id);
                    var classificationDefinition = DisplayablePropertyBuilder
                        .GetCommandAttribute<ClassificationEntry>(
                            classificationType, 
                            mapper, 
                            classificationType.Name, 
                            classificationType.IsNumberGiving
                                ? Languages.Language.GetLang("LANG_CODING")
                                : Languages.Language.GetLang("LANG_CLASSIFICATION"),
                            new DelegateCommand(
                                guiElement => SetClassification(classificationType, guiElement)),
                            classification => classification.DisplayValue);
                    // Same read-only rule as zones: the row is locked when the contained map's
                    // Source equals "t".
                    classificationDefinition.OverrideIsReadOnly(classificationRelationMap?.Source == "t");
                    classificationPart.AddRow(classificationDefinition);
                }

                group.AddGroup(classificationPart);
            }

            var statusTypes = mapper.Settings.StatusTypes;
            if (statusTypes.Any())
            {
                var statusPart = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_STATUS"));
                foreach (var statusType in statusTypes)
                {
                    var extendedRelatedMapper = mapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id);
                    var definition = extendedRelatedMapper.ExposeAsAttribute;
                    // Allows an empty choice for non-sequential status types, or for admins;
                    // otherwise a sequential status cannot be cleared.
                    definition.OverrideIncludeEmptyValueChoice(!statusType.IsSequential || this.user.IsAdmin);

                    // The setter is replaced so every status change goes through
                    // OnUpdateClassificationStatus, which can reject the value before it reaches
                    // the room.
                    OverrideSetValue(definition, (def, room, value) =>
                    {
                        OnUpdateClassificationStatus(room, def, value);
                    });
                    statusPart.AddRow(definition);
                }

                group.AddGroup(statusPart);
            }

            var sqmPart = new DisplayablePropertiesGroup(Languages.Language.GetLang("LANG_SQMS_AND_MEASURES"));
            // The standard area and size fields get digits 9 and precision 2, the same settings
            // the measurement rows below use.
            var standardFields = new List<AttributeDefinition>
                                     {
                                         mapper.GetProperty(x => x.ProgramArea),
                                         mapper.GetPropertyRecursiveById(RoomPropertyMapperIds.ProgrammedGrossArea),
                                         mapper.GetProperty(x => x.DesignedArea),
                                         mapper.GetPropertyRecursiveById("treatment_height"),
                                         mapper.GetPropertyRecursiveById("treatment_circumference"),
                                     };

            foreach (var def in standardFields)
            {
                def.OverrideNumberOfDigits(9);
                def.OverridePrecision(2);
                sqmPart.AddRow(def);
            }

            var measurementFields = displaySettings.RoomMeasurementFields;
            foreach (var field in measurementFields)
            {
                // Each measurement field gets its own row: the value, plus a unit-symbol label
                // when the unit type manager knows the field's data type.
                var row = new DisplayablePropertiesRow();
                var definition = mapper.GetExtraPropertyDefinition<RoomMeasurementValue>(field.Id);
                definition.OverrideNumberOfDigits(9);
                definition.OverridePrecision(2);
                row.Fields.Add(definition);
                var unitInfo = unitTypeManager.GetUnitTypeInfo(field.DataType);
                if (unitInfo != null)
                {
                    row.Fields.Add(new LabelProperty(unitInfo.Symbol));
                }
                sqmPart.AddRow(row);
            }

            group.AddGroup(sqmPart);

            // Composite attributes are added after every built-in group, so they appear last in
            // the pane.
            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties(
                mapper,
                group,
                this.itemCache,
                typeof(Room));

            return group;
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<Room> propertyMapper)
        {
            // Removes DynGui definitions from the base list.
            return base.GetAttributesForPropertyPane(propertyMapper).Where(d => !d.IsDynGui()).ToList();
        }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // A deleted room is fully read-only; this check comes before the note and action
            // rules.
            if (this.Item.Deleted)
            {
                return true;
            }

            // The note's editability depends only on CanEditRoomNote and skips the base rules.
            if (Equals(definition, this.noteAttribute))
            {
                return !this.userPermission.CanEditRoomNote();
            }

            // PropertyActions may be null before any group build. Any matching action that reports
            // read-only locks the property.
            if (this.PropertyActions != null
                && this.PropertyActions.Any(
                    i => i.TargetDefinition.Equals(definition)
                         && i.PropertyShouldNowBeReadOnly))
            {
                return true;
            }

            return base.IsPropertyReadOnly(definition);
        }

        public override bool Save()
        {
            // Same validation and metadata steps as SaveMultiple, wrapped around the single-item
            // base save.
            return ValidateChangesBeforeSaveAndInsertMetadata(() => base.Save());
        }

        public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            return ValidateChangesBeforeSaveAndInsertMetadata(() => base.SaveMultiple(providers));
        }

        public override bool ValidateChangesBeforeSave(IEnumerable<IProperty> properties)
        {
            // Checks only properties whose definition equals the name property. All returns true
            // on an empty sequence, so a list without the name always passes. Each changed,
            // unknown name asks the user to confirm.
            var mapper = DbItemMapperManager.GetInstance<Room>();
            var nameProp = mapper.GetProperty<string>(x => x.Name);
            return properties.Where(i => i.Definition.Equals(nameProp)).All(i => ValidateChangesBeforeSave((string)i.Value, i.HasChanged));
        }

        public override void PerformPostSaveActions(IEnumerable<IProperty> properties, bool itemIsNew = false)
        {
            var mapper = DbItemMapperManager.GetInstance<Room>();
            var nameProp = mapper.GetProperty<string>(x => x.Name);
            var descProp = mapper.GetProperty<string>(x => x.Description);
            var drawingNameProp = mapper.GetProperty<string>(x => x.DrawingName);

            // Keeps the last non-blank value of the name, description and drawing name; blank
            // values leave them null. A field counts as changed if either the property or the
            // room's attribute reports a change.
            string itemName = null;
            string itemDescription = null;
            string drawingName = null;
            var descHasChanged = false;
            var drawingNameWasChanged = false;
            foreach (var i in properties)
            {
                var def = i.Definition;
                if (def.Equals(nameProp) && !string.IsNullOrWhiteSpace((string)i.Value))
                {
                    itemName = (string)i.Value;
                }

                if (def.Equals(descProp) && !string.IsNullOrWhiteSpace((string)i.Value))
                {
                    itemDescription = (string)i.Value;
                    descHasChanged = i.HasChanged || Item.GetAttribute(descProp).HasChanged;
                }

                if (def.Equals(drawingNameProp) && !string.IsNullOrWhiteSpace((string)i.Value))
                {
                    drawingName = (string)i.Value;
                    drawingNameWasChanged = i.HasChanged || Item.GetAttribute(drawingNameProp).HasChanged;
                }
            }

            // Nothing is recorded when no non-blank name was found.
            if (!string.IsNullOrEmpty(itemName))
            {
                this.InsertDescriptionAndDrawingName(
                    itemIsNew,
                    itemDescription,
                    descHasChanged,
                    drawingName,
                    drawingNameWasChanged,
                    itemName);
            }
        }

        private static void AssignClassification(object parameter, ClassificationEntry classification)
        {
            // Does nothing when the dialog gives no element or no classification; otherwise the
            // button receives the entry as its command result.
            if (parameter == null || classification == null)
            {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(classification);
        }

        private void SetClassification(ClassificationType classificationType, object guiElement)
        {
            // Opens the single-classification dialog at Normal permission; the chosen entry is
            // passed back to the button through AssignClassification.
            this.legacyDialog.ClassificationSingle(classificationType, classification =>
            {
                AssignClassification(guiElement, classification);
            }, PermissionLevel.Normal);
        }

        private void InsertDescriptionAndDrawingName(bool itemIsNew, string description, 
            bool descHasChanged, string drawingName, bool drawingNameChanged, string name)
        {
            // An unknown name is added to the settings list without asking again, because any
            // confirmation happens in ValidateChangesBeforeSave. The add event is fired with the
            // whole list.
            if (this.displaySettings.RoomNames.All(i => i.Name != name))
            {
                this.displaySettings.RoomNames.Add(new RoomName { Name = name });
                this.scope.For<RoomName>().Add.FireAfter(this.displaySettings.RoomNames);
            }

            // A description is offered only for a new item or a changed description, when it is
            // non-blank and its name/description pair is not already known. It is added to the
            // list only if the user confirms and the service reports success.
            if ((descHasChanged || itemIsNew)
                && !string.IsNullOrWhiteSpace(description)
                && !this.displaySettings.RoomNameDescriptions.Any(i => i.Description == description && i.Name == name))
            {
                if (new WpfUtilWrapper().Confirm(Languages.Language.GetLang("LANG_ADD_ROOMDESCRIPTION"), Languages.Language.GetLang("LANG_ROOMNAME")))
                {
                    var newDescription = new RoomNameDescription { Name = name, Description = description };
                    if (this.descriptionService.CreateRoomNameDescription(newDescription))
                    {
                        this.displaySettings.RoomNameDescriptions.Add(newDescription);
                        this.scope.For<RoomNameDescription>().Add.FireAfter(this.displaySettings.RoomNameDescriptions);
                    }
                }
            }

            // A stored entry with a null description matches a blank current description;
            // otherwise descriptions must be equal. Example: stored (Office, null, A1) against
            // name Office, description "" and drawing name A1 counts as known, so no prompt
            // appears.
            if ((drawingNameChanged || itemIsNew) 
                && !string.IsNullOrWhiteSpace(drawingName) 
                && !this.displaySettings.RoomDrawingNames.Any(i => 
                    ((i.Description == null && string.IsNullOrWhiteSpace(description)) || i.Description == description) 
                    && i.Name == name 
                    && i.DrawingName == drawingName))
            {
                if (new WpfUtilWrapper().Confirm(Languages.Language.GetLang("LANG_ADD_DRAWING_NAME"), Languages.Language.GetLang("LANG_DRAWING_NAME")))
                {
                    var newDrawingName = new RoomDrawingName { Name = name, Description = description, DrawingName = drawingName };
                    if (this.drawingNameService.CreateRoomDrawingName(newDrawingName))
                    {
                        this.displaySettings.RoomDrawingNames.Add(newDrawingName);
                        this.scope.For<RoomDrawingName>().Add.FireAfter(this.displaySettings.RoomDrawingNames);
                    }                    
                }
            }
        }

        /// <summary>
        /// Wraps a save: validate the name, run saveFunc, then record new metadata. It returns
        /// false if validation or the save fails.
        /// </summary>
        private bool ValidateChangesBeforeSaveAndInsertMetadata(Func<bool> saveFunc)
        {
            var mapper = DbItemMapperManager.GetInstance<Room>();
            var nameAttr = Item.GetAttribute(mapper.GetProperty<string>(l => l.Name));
            var descAttr = Item.GetAttribute(mapper.GetProperty<string>(l => l.Description));
            var dnameAttr = Item.GetAttribute(mapper.GetProperty<string>(l => l.DrawingName));

            // The change flags are read before saveFunc runs, so the later metadata step uses
            // their values from before the save.
            var descHasChanged = descAttr.HasChanged;
            var dnameHasChanged = dnameAttr.HasChanged;

            // Short-circuits: if the user declines a new name, saveFunc is never called and
            // nothing is saved.
            if (!this.ValidateChangesBeforeSave(nameAttr.StrValue, nameAttr.HasChanged) 
                || !saveFunc())
            {
                return false;
            }

            if (!string.IsNullOrEmpty(nameAttr.StrValue))
            {
                // itemIsNew is passed as false, so only the captured change flags decide whether
                // descriptions and drawing names are offered.
                this.InsertDescriptionAndDrawingName(
                    false,
                    descAttr.StrValue,
                    descHasChanged,
                    dnameAttr.StrValue,
                    dnameHasChanged,
                    nameAttr.StrValue);
            }
            return true;
        }

        /// <summary>
        /// Fails only when the name has changed, is not among the configured room names, and the
        /// user declines to add it. An unchanged name passes even if it is unknown.
        /// </summary>
        private bool ValidateChangesBeforeSave(string name, bool nameHasChanged)
        {
            if (nameHasChanged
                && this.displaySettings.RoomNames.All(i => i.Name != name)
                && !new WpfUtilWrapper().Confirm(Languages.Language.GetLang("LANG_ADD_ROOMNAME"), Languages.Language.GetLang("LANG_ROOMNAME")))
            {
                return false;
            }
            return true;
        }

        private void OnUpdateClassificationStatus(Room room, AttributeDefinition def, object value)
        {
            // Only relation-options definitions for classification entries are validated; any
            // other definition's value is set directly.
            if ((def is DbRelationOptionsAttributeDefinition<Room, ClassificationEntry>
                && !ValidateClassificationValue(def as DbRelationOptionsAttributeDefinition<Room, ClassificationEntry>, value)))
            {
                return;
            }

            room.SetValue(def, value);

            var refresher = def as IRefreshValueOptions;
            // After the value is set, definitions that support it refresh their options for this
            // room.
            refresher?.RefreshValueOptions(new[] { room });
        }

        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Room, ClassificationEntry> def, object value)
        {
            // Null is accepted only when the empty choice is allowed; any other value must be in
            // Options. Example: for a sequential status and a non-admin the empty choice is off,
            // so null falls to the Options check.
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
