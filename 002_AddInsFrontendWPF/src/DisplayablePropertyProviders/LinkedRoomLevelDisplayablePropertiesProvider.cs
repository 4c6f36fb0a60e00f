/*
 * Builds the property pane for a selected RoomLevel, with one general group and three area groups
 * (planned, programmed, designed). DoBuildDisplayableProperties calls the group builders in
 * display order and then registers change actions that link the gross area, net area and gross-net
 * factor properties. The planned and designed groups label their rows with the name of the room
 * level at the item's depth, which comes from mapperSettings. They also add one row per deeper
 * structure level that exists below the item. Area definitions are looked up by string id in
 * propertyMapper.GetAllProperties() and matched by the group's localized label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Frontend.WPF.Property;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Infrastructure.Extensions;
using Languages;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    public abstract class LinkedRoomLevelDisplayablePropertiesProvider : LinkedItemDisplayablePropertiesProviderBase<RoomLevel>
    {
        private readonly IItemPropertyMapper<RoomLevel> propertyMapper;
        private readonly IUserPermission userPermission;
        private readonly IRoomFunctionNameLocator nameLocator;
        private readonly IIconHelper iconHelper;
        /// <summary>
        /// Supplies RoomLevelNames, whose Position values are matched against Item.Depth and the
        /// item's maximum descendant depth to choose labels and per-depth rows.
        /// </summary>
        private readonly IRoomLevelDisplayablePropertyMapperSettings mapperSettings;

        protected LinkedRoomLevelDisplayablePropertiesProvider(
            IItemPropertyMapper<RoomLevel> propertyMapper,
            IDbItemBuilder<RoomLevel> itemBuilder,
            IUserPermission userPermission,
            IRoomFunctionNameLocator nameLocator,
            IIconHelper iconHelper,
            IRoomLevelDisplayablePropertyMapperSettings mapperSettings,
            ISyncDirectionIconFactory syncDirectionIconFactory,
            ILinkedItemAttributeConfigurationProvider configProvider
        ) : base(itemBuilder, syncDirectionIconFactory, configProvider)
        {
            this.propertyMapper = propertyMapper;
            this.userPermission = userPermission;
            this.nameLocator = nameLocator;
            this.iconHelper = iconHelper;
            this.mapperSettings = mapperSettings;
        }

        public override object Icon
        {
            get { return iconHelper.GetIcon("ClassificationIcon"); }
        }

        public override bool IsReadOnly
        {
            // Compares the user's room permission with PermissionLevel.Read by the enum's
            // ordering.
            get { return userPermission.RoomRights > PermissionLevel.Read; }
        }

        public override string Label
        {
            // If the locator finds no name, the null-conditional gives a null string and the
            // concatenation treats it as empty. For Number 3 and Name "Ground", that yields ": 3 -
            // Ground".
            get { return Item == null ? Language.GetLang("LANG_NO_SELECTION") : nameLocator.FindRoomLevelNameForLevel(Item)?.Name + ": " + Item.Number + " - " + Item.Name; }
        }

        public override string SubTitle
        {
            get { return string.Empty; }
        }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // A definition without an Id cannot be edited here, whatever the base class would
            // decide.
            if (definition.Id is null)
            {
                return true;
            }
            return base.IsPropertyReadOnly(definition);
        }

        public bool CanSaveProperty(IProperty property)
        {
            // Only the gross-net factor expressed as a percent is excluded from saving; every
            // other property with a non-null Id is saveable.
            return !property.Definition.Id.Equals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId);
        }

        /// <summary>
        /// The order of the AddGroup calls is the order of the groups in the pane. Every First
        /// lookup below throws InvalidOperationException when the mapper lacks the id, so all
        /// referenced property ids must be present.
        /// </summary>
        protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
        {
            var container = new DisplayablePropertiesGroupCollection();

            var generalInformationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            generalInformationGroup.AddRow(propertyMapper.GetProperty((RoomLevel x) => x.Number));
            generalInformationGroup.AddRow(propertyMapper.GetProperty((RoomLevel x) => x.Name));
            generalInformationGroup.AddRow(propertyMapper.GetProperty((RoomLevel x) => x.Color));
            generalInformationGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomLevelPropertyMapper.NoRoomsPropertyId));
            container.AddGroup(generalInformationGroup);

            // Fetched once and shared by the three area-group builders and the action wiring
            // below.
            var allProperties = propertyMapper.GetAllProperties();

            var plannedAreasGroup = CreatePlannedAreasPropertiesGroup(propertyMapper, allProperties);
            var programmedAreasGroup = CreateProgrammedAreasPropertiesGroup(allProperties);
            var designedAreasGroup = CreateDesignedAreasPropertiesGroup(propertyMapper, allProperties);
            container.AddGroup(plannedAreasGroup);
            container.AddGroup(programmedAreasGroup);
            container.AddGroup(designedAreasGroup);

            // These four definitions are handed to the change actions so that an edit to one of
            // them can update the others.
            var grossArea = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossAreaPropertyId));
            var netArea = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.NetAreaPropertyId));
            var grossNetFactor = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorPropertyId));
            var grossNetFactorAsPercent = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId));

            // AddRangeUnique adds to the base class's shared action list, so rebuilding the pane
            // does not stack duplicate actions. The net-area action is not given the percent
            // property.
            base.PropertyActions.AddRangeUnique(new List<IPropertyAction>
            {
                new Desktop.Rooms.PropertyPane.PropertyChangedActions.UpdateRelatedPropertiesOnGrossAreaChange(grossArea, netArea, grossNetFactor, grossNetFactorAsPercent),
                new Desktop.Rooms.PropertyPane.PropertyChangedActions.UpdateRelatedPropertiesOnNetAreaChange(grossArea, netArea, grossNetFactor),
                new Desktop.Rooms.PropertyPane.PropertyChangedActions.UpdateRelatedPropertiesOnGrossNetFactorChange(grossArea, netArea, grossNetFactor, grossNetFactorAsPercent),
                new Desktop.Rooms.PropertyPane.PropertyChangedActions.UpdateRelatedPropertiesOnGrossNetFactorAsPercentChange(grossArea, netArea, grossNetFactor, grossNetFactorAsPercent)
            });

            return container;
        }

        /// <summary>
        /// Returns a group containing only its label when no item is selected, because the labels
        /// and depth filter below read Item.
        /// </summary>
        private DisplayablePropertiesGroup CreatePlannedAreasPropertiesGroup(IItemPropertyMapper propertyMapper, IEnumerable<AttributeDefinition> allProperties)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS"));

            if (Item == null)
            {
                return group;
            }

            // Attributes are matched by AttributeGroup equal to the localized group label, so the
            // definitions' group names must match the current language text exactly.
            var attributesOfGroup = allProperties.Where(p => p.AttributeGroup.OrdinalEquals(group.Label)).AsList();

            var roomFunctionLevelNames = mapperSettings.RoomLevelNames.ToList();
            var levelFunctionName = GetCurrentRoomFunctionStructureName();

            var netAreaPlanned = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.NetAreaPropertyId));
            // The proxy wraps the definition to override its label with the room level's name, for
            // example "Building Net".
            group.AddRow(new DisplayableAttributeDefinitionProxy(netAreaPlanned)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_NET")}"
            });
            var grossAreaPlanned = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossAreaPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossAreaPlanned)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_GROSS")}"
            });
            var grossNetFactor = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId));
            // The row labelled as the percent factor wraps the AsPercent definition and is forced
            // editable. CanSaveProperty still keeps that row's value from being saved; the
            // percent-change action propagates it to the other properties.
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossNetFactor)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_GROSS_NET_FACTOR_AS_PERCENT")}",
                IsReadOnly = false
            });
            var grossNetFactorAsPercent = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossNetFactorAsPercent)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_GROSS_NET_FACTOR")}"
            });

            // The value is unboxed straight to int, so GetValue must return a boxed int. A null or
            // another numeric type throws.
            var maxDescendantDepth = (int) Item.GetValue(allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.MaxDescendantDepthPropertyId)));
            // Only levels strictly below the item and no deeper than its deepest descendant get a
            // row. With Depth 1, max depth 3 and positions 1 to 4, rows are added for 2 and 3.
            roomFunctionLevelNames.ForEach(name =>
            {
                if (name.Position <= Item.Depth || name.Position > maxDescendantDepth)
                {
                    return;
                }
                // The per-depth property id is the prefix with the level position appended, and
                // the mapper resolves it recursively.
                var newAttribute = propertyMapper.GetPropertyRecursiveById($"{RoomLevelPropertyMapper.PlannedGrossAreaPerDepthPropertyIdPrefix}{name.Position}");
                group.AddRow(newAttribute);
            });

            return group;
        }

        /// <summary>
        /// Called only after Item has been checked for null. It picks the first configured name at
        /// the item's depth and falls back to the generic localized room-level text.
        /// </summary>
        private string GetCurrentRoomFunctionStructureName()
        {
            var levelFunctionName = mapperSettings.RoomLevelNames.ToList().FirstOrDefault(x => x.Position == Item.Depth);
            return levelFunctionName == null
                ? Language.GetLang("LANG_ROOM_LEVEL")
                : levelFunctionName.Name;
        }

        /// <summary>
        /// Unlike the other area groups, this one has no null check on Item, because it only reads
        /// definitions and never reads item values.
        /// </summary>
        private DisplayablePropertiesGroup CreateProgrammedAreasPropertiesGroup(IEnumerable<AttributeDefinition> allProperties)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROGRAMMED_AREAS"));

            var attributesOfGroup = allProperties.Where(p => p.AttributeGroup.OrdinalEquals(group.Label)).AsList();

            // The three programmed rows keep the labels of their own definitions, in the order
            // average factor, net sum, gross sum.
            var avgNetGrossProgrammed = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.AverageRoomGrossNetFactorPropertyId));
            group.AddRow(avgNetGrossProgrammed);

            var netAreaSum = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.SumRoomProgrammedNetAreaPropertyId));
            group.AddRow(netAreaSum);

            var grossAreaSum = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.SumRoomProgrammedGrossAreaPropertyId));
            group.AddRow(grossAreaSum);

            return group;
        }

        /// <summary>
        /// Mirrors the planned-areas builder, returning an empty labelled group when nothing is
        /// selected.
        /// </summary>
        private DisplayablePropertiesGroup CreateDesignedAreasPropertiesGroup(IItemPropertyMapper propertyMapper, IEnumerable<AttributeDefinition> allProperties)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_DESIGNED_AREAS"));
            if (Item == null)
            {
                return group;
            }

            var attributesOfGroup = allProperties.Where(p => p.AttributeGroup.OrdinalEquals(group.Label)).AsList();
            var roomFunctionLevelNames = mapperSettings.RoomLevelNames.ToList();
            var levelFunctionName = GetCurrentRoomFunctionStructureName();

            // The row labelled "designed gross" wraps the DesignedGrossArea definition. The next
            // row, labelled "designed net", wraps the summed designed net area of the rooms.
            var netAreaDesigned = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.DesignedGrossAreaPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(netAreaDesigned)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_DESIGNED_GROSS")}"
            });
            var grossAreaDesigned = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.SumRoomDesignedNetAreaPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossAreaDesigned)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_DESIGNED_NET")}"
            });
            var grossNetFactor = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.DesignedGrossNetFactorPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossNetFactor)
            {
                Label = $"{levelFunctionName} {Language.GetLang("LANG_DESIGNED_GROSS_NET_FACTOR_SHORT")}"
            });

            // The differences between designed and programmed areas are shown with their own
            // labels, net before gross.
            var designedNetDiff = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.DiffDesignedNetProgrammedNetPropertyId));
            group.AddRow(designedNetDiff);
            var designedGrossDiff = attributesOfGroup.First(p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.DiffDesignedGrossProgrammedGrossPropertyId));
            group.AddRow(designedGrossDiff);

            // Uses the same unboxing precondition as the planned group.
            var maxDescendantDepth = (int)Item.GetValue(allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.MaxDescendantDepthPropertyId)));
            // Uses the same depth window as the planned group, but builds ids with the
            // designed-area prefix, so each deeper level shows its designed gross area.
            roomFunctionLevelNames.ForEach(name =>
            {
                if (name.Position <= Item.Depth || name.Position > maxDescendantDepth)
                {
                    return;
                }
                var newAttribute = propertyMapper.GetPropertyRecursiveById($"{RoomLevelPropertyMapper.DesignedGrossAreaPerDepthPropertyIdPrefix}{name.Position}");
                group.AddRow(newAttribute);
            });

            return group;
        }
    }
}
