/*
 * Supplies the property pane for one room level: its icon, label, read-only state, the rows shown,
 * and the save step. GetDisplayablePropertiesGroupCollection builds a general group and then
 * planned, programmed and designed area groups through the private Create methods, which read the
 * current Item and the room level names from mapperSettings. It also replaces PropertyActions with
 * four actions wired to the gross area, net area, gross/net factor and factor-as-percent
 * properties. Save asks the user to confirm before a number change on a level that has rooms or
 * child levels. The gross/net factor control saves through OnSaveRoomLevel, which forwards to the
 * SaveCallback the host assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Desktop.Rooms.PropertyPane.CustomControls;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Infrastructure.Extensions;
using Infrastructure.ORM.Internal;
using Language = Languages.Language;
using IRoomLevelDisplayablePropertyMapperSettings = Domain.Services.Rooms.IRoomLevelDisplayablePropertyMapperSettings;

namespace Desktop.Rooms.PropertyPane
{
    /// <summary>
    /// Implements IRequiresSaveCallback, so a host can set SaveCallback and let custom controls in
    /// the pane trigger a save without knowing the host.
    /// </summary>
    public class RoomLevelDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<RoomLevel>, IRequiresSaveCallback
    {
        private readonly IUserPermission userPermission;
        private readonly IRoomFunctionNameLocator nameLocator;
        private readonly IRoomLevelService roomLevelService;
        private readonly IIconHelper iconHelper;
        private readonly IRoomLevelDisplayablePropertyMapperSettings mapperSettings;
        private readonly ICustomControlFactory customControlFactory;

        public RoomLevelDisplayablePropertiesProvider(ISqlExecuterWithParams executer, IUserPermission userPermission, IRoomFunctionNameLocator nameLocator, IRoomLevelService roomLevelService, IIconHelper iconHelper, IRoomLevelDisplayablePropertyMapperSettings mapperSettings, ICustomControlFactory customControlFactory, IItemPropertyMapperFactory itemPropertyMapperFactory) : base(executer, itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.nameLocator = nameLocator;
            this.roomLevelService = roomLevelService;
            this.iconHelper = iconHelper;
            this.mapperSettings = mapperSettings;
            this.customControlFactory = customControlFactory;
        }

        public override object Icon
        {
            get
            {
                return this.iconHelper.GetIcon("ClassificationIcon");
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // The pane is read-only when RoomRights sorts above ReadAndWriteButNotModifying in
                // the enum's order; rights at or below that value leave it editable.
                return this.userPermission.RoomRights > Domain.PermissionLevel.ReadAndWriteButNotModifying;
            }
        }

        public override string Label
        {
            get
            {
                // When no room level name is found, the null-conditional gives null and string
                // concatenation treats it as empty, so the label starts with ": ". With a name
                // "Floor", Number "1.2" and Name "Lab" the label is "Floor: 1.2 - Lab".
                return this.nameLocator.FindRoomLevelNameForLevel(Item)?.Name + ": " + Item.Number + " - " + Item.Name;
            }
        }

        /// <summary>
        /// Left null unless the host assigns it; OnSaveRoomLevel then returns false instead of
        /// calling it.
        /// </summary>
        public Func<bool> SaveCallback { get; set; }

        public override bool Save()
        {
            // Looks up the Number property through the mapper manager to ask the item whether that
            // attribute changed since it was loaded.
            var numberAttributeHasChanged = Item.GetAttribute(DbItemMapperManager.GetInstance<RoomLevel>().GetProperty<string>(l => l.Number)).HasChanged;

            // Because of short-circuiting, the service is queried for rooms or child levels only
            // when the number actually changed.
            if (numberAttributeHasChanged && roomLevelService.HasRoomsOrChildrenLevels(Item))
            {
                // If the user declines, the method returns false and the base save never runs, so
                // the pending edits stay unsaved.
                if (!new WpfUtilWrapper().Confirm(Language.GetLang("LANG_CONFIRM_RENAME_ROOM_LEVEL_CONFIRM"), Language.GetLang("LANG_RENAME_LEVEL")))
                    return false;
            }
           
            
            // Reached when the number is unchanged, the level has no dependents, or the user
            // confirmed; the base save decides the final result.
            return base.Save();
        }

        /// <summary>
        /// Builds the attribute list from three sources in order: the base properties, every
        /// property whose group label is one of groupsToInclude, then the no-rooms and
        /// child-level-count properties. Entries are appended as-is, with no check against earlier
        /// entries.
        /// </summary>
        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<RoomLevel> propertyMapper)
        {
            var properties = new List<AttributeDefinition>();
            properties.AddRange(propertyMapper.GetBaseProperties());

            var allProperties = propertyMapper.GetAllProperties();
            // groupsToInclude() runs once per property inside the filter, so the localized labels
            // are looked up again for each one. Matching is plain string equality between
            // AttributeGroup and the localized label.
            properties.AddRange(allProperties.Where(p => groupsToInclude().Contains(p.AttributeGroup)));

            properties.Add(propertyMapper.GetPropertyRecursiveById(RoomLevelPropertyMapper.NoRoomsPropertyId));
            properties.Add(propertyMapper.GetPropertyRecursiveById(RoomLevelMapper.ChildRoomLevelCount));
            

            return properties;
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
        {
            // The four area lookups below take the property definitions from this mapper.
            var propertyMapper = LegacyItemPropertyMapperFactory.Create<RoomLevel>();
            
            var collection = new DisplayablePropertiesGroupCollection();

            // The general group shows number, name, color and the no-rooms property, in that
            // order.
            var generalGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.Number));
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.Name));
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.Color));
            generalGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomLevelPropertyMapper.NoRoomsPropertyId));
            collection.AddGroup(generalGroup);
            
            var allProperties = propertyMapper.GetAllProperties();
            // The groups are created here but added after the general group in the order planned,
            // programmed, designed, which is the order they are displayed in.
            var plannedAreasGroup = CreatePlannedAreasPropertiesGroup(propertyMapper, allProperties);

            var programmedAreasGroup = CreateProgrammedAreasPropertiesGroup(allProperties);

            var designedAreasGroup = CreateDesignedAreasPropertiesGroup(propertyMapper, allProperties);

            collection.AddGroup(plannedAreasGroup);
            collection.AddGroup(programmedAreasGroup);
            collection.AddGroup(designedAreasGroup);

            // First throws InvalidOperationException if the mapper lacks any of these four ids, so
            // all four must exist for the pane to build.
            var grossAreaProperty = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossAreaPropertyId));
            var netAreaProperty = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.NetAreaPropertyId));
            var grossNetFactor = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorPropertyId));
            var grossNetFactorAsPercent = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId));

            // Each call replaces the action list. The net-area action gets gross, net and factor
            // but not the percent property, while the other three get all four.
            this.PropertyActions = new List<IPropertyAction>
            {
                new PropertyChangedActions.UpdateRelatedPropertiesOnGrossAreaChange(grossAreaProperty, netAreaProperty, grossNetFactor, grossNetFactorAsPercent),
                new PropertyChangedActions.UpdateRelatedPropertiesOnNetAreaChange(grossAreaProperty, netAreaProperty, grossNetFactor),
                new PropertyChangedActions.UpdateRelatedPropertiesOnGrossNetFactorChange(grossAreaProperty, netAreaProperty, grossNetFactor, grossNetFactorAsPercent),
                new PropertyChangedActions.UpdateRelatedPropertiesOnGrossNetFactorAsPercentChange(grossAreaProperty, netAreaProperty, grossNetFactor, grossNetFactorAsPercent)
            };

            return collection;
        }

        /// <summary>
        /// Every other property follows the base rule.
        /// </summary>
        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            //Only readOnly if the readOnly options is enabled, otherwise it should only be readonly when the user doesn't have write permissions
            return (definition.Id.OrdinalEquals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId) ? IsReadOnly : base.IsPropertyReadOnly(definition));
        }

        private IEnumerable<string> groupsToInclude()
        {
            // These labels must equal the AttributeGroup values the mapper stores, or
            // GetAttributesForPropertyPane adds none of that group's properties.
            return new []
            {
                Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS"),
                Language.GetLang("LANG_PROGRAMMED_AREAS"),
                Language.GetLang("LANG_DESIGNED_AREAS"),
                Language.GetLang("LANG_FUNCTION_PLANNER_AREAS")
            };
        }

        /// <summary>
        /// Adds net, gross, factor-as-percent and factor rows labelled with the current level's
        /// structure name. It then adds one planned gross area row for each deeper level name down
        /// to the item's deepest descendant.
        /// </summary>
        private DisplayablePropertiesGroup CreatePlannedAreasPropertiesGroup(IItemPropertyMapper propertyMapper, IEnumerable<AttributeDefinition> allProperties)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS"));
            // Selects the properties whose group matches this group's localized label; the rows
            // below pick from this subset.
            var plannedAreasProperties = allProperties.Where(p => p.AttributeGroup.OrdinalEquals(group.Label)).AsList();

            var roomLevelNames = mapperSettings.RoomLevelNames.ToList();
            // The same structure name prefixes every row label in the group, for example "Floor
            // Net" and "Floor Gross".
            var currentRoomLevelName = GetCurrentRoomFunctionStructureName();

            var netAreaProperty = plannedAreasProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.NetAreaPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(netAreaProperty)
            {
                Label = currentRoomLevelName + " " + Language.GetLang("LANG_NET"),
                ValueUpdateBehavior = ValueUpdateBehavior.PropertyChanged,
                Width = 120
            });

            var grossAreaProperty = plannedAreasProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossAreaPropertyId));
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossAreaProperty)
            {
                Label = currentRoomLevelName + " " + Language.GetLang("LANG_GROSS"),
                ValueUpdateBehavior = ValueUpdateBehavior.PropertyChanged,
                Width = 120
            });

            var grossNetFactorAsPercent = plannedAreasProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId));
            // Setting IsReadOnly false on the proxy does not unlock it alone; IsPropertyReadOnly
            // still ties this id to the pane-level IsReadOnly.
            group.AddRow(new DisplayableAttributeDefinitionProxy(grossNetFactorAsPercent)
            {
                Label = currentRoomLevelName + " " + Language.GetLang("LANG_GROSS_NET_FACTOR_AS_PERCENT"),
                ValueUpdateBehavior = ValueUpdateBehavior.PropertyChanged,
                IsReadOnly = false,
                Width = 120
            });

            var grossNetFactor = plannedAreasProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.GrossNetFactorPropertyId));
            // Kept as a row variable so custom content can be attached before it is added to the
            // group.
            IDisplayablePropertiesRow grossNetFactorRow = new DisplayablePropertiesRow(new DisplayableAttributeDefinitionProxy(grossNetFactor)
            {
                Label = currentRoomLevelName + " " + Language.GetLang("LANG_GROSS_NET_FACTOR"),
                ValueUpdateBehavior = ValueUpdateBehavior.PropertyChanged,
                Width = 120
            });

            // The update control is offered only to users with write permission and only for
            // levels that have at least one child level.
            if (userPermission.RoomRights.HasWritePermission())
            {
                var childRoomLevelCountAttribute = propertyMapper.GetPropertyRecursiveById(RoomLevelMapper.ChildRoomLevelCount);
                // Convert.ToInt32 accepts any boxed numeric type and turns a null value into 0,
                // which leaves the plain row in place.
                var childRoomLevelCount = Convert.ToInt32(Item.GetValue(childRoomLevelCountAttribute));
                if (childRoomLevelCount > 0)
                {
                    // The returned row replaces the plain one, and the control receives
                    // OnSaveRoomLevel so it can save through the host.
                    grossNetFactorRow = grossNetFactorRow.WithCustomContent(customControlFactory.CreateUpdateGrossNetFactorControl(Item, OnSaveRoomLevel));
                }
            }

            group.AddRow(grossNetFactorRow);

            var property = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.MaxDescendantDepthPropertyId));
            // A direct unboxing cast, so the stored value must be a boxed int; null or another
            // numeric type throws here.
            var maxDescendantDepth = (int) Item.GetValue(property);

            roomLevelNames
                .ForEach(name =>
                {
                    // Keeps only names strictly deeper than this item and no deeper than its
                    // deepest descendant. With Item.Depth 1, maxDescendantDepth 3 and positions 1
                    // to 4, rows are added for positions 2 and 3.
                    if (name.Position <= Item.Depth || name.Position > maxDescendantDepth)
                        return;

                    // The property id is the prefix followed by the position number, so each depth
                    // has its own planned gross area property.
                    var attribute = propertyMapper.GetPropertyRecursiveById(string.Format("{0}{1}", RoomLevelPropertyMapper.PlannedGrossAreaPerDepthPropertyIdPrefix, name.Position));
                    group.AddRow(attribute);
                });

            return group;
        }

        private DisplayablePropertiesGroup CreateProgrammedAreasPropertiesGroup(IEnumerable<AttributeDefinition> allProperties)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROGRAMMED_AREAS"));
            // Every programmed-area property gets width 120 before any row is added.
            var areaProperties = allProperties.Where(p => p.AttributeGroup.OrdinalEquals(group.Label)).AsList();
            areaProperties.ForEach(p => p.OverrideWidth(120));

            // Adds the three rows in a fixed order; First throws if any of these ids is missing
            // from the group.
            var avertageRoomGrossNetFactor = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.AverageRoomGrossNetFactorPropertyId)
                );
            group.AddRow(avertageRoomGrossNetFactor);

            var sumRoomProgrammedNetArea = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.SumRoomProgrammedNetAreaPropertyId)
                );
            group.AddRow(sumRoomProgrammedNetArea);

            var sumRoomProgrammedGrossArea = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.SumRoomProgrammedGrossAreaPropertyId)
                );
            group.AddRow(sumRoomProgrammedGrossArea);

            return group;
        }

        private DisplayablePropertiesGroup CreateDesignedAreasPropertiesGroup(IItemPropertyMapper propertyMapper, IEnumerable<AttributeDefinition> allProperties)
        {
            // Holds a language key, not display text; it is resolved through Language.GetLang when
            // the factor label is built.
            const string shortenStringToLength = "LANG_DESIGNED_GROSS_NET_FACTOR_SHORT";
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_DESIGNED_AREAS"));
            // As in the planned group, properties are chosen by the localized group label and all
            // get width 120.
            var areaProperties = allProperties.Where(p => p.AttributeGroup.OrdinalEquals(group.Label)).AsList();
            areaProperties.ForEach( p => p.OverrideWidth(120));

            var roomLevelNames = mapperSettings.RoomLevelNames.ToList();
            var currentRoomLevelName = GetCurrentRoomFunctionStructureName();

            var designedGrossArea = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelMapper.DesignedGrossAreaPropertyId)
                );

            // The designed gross, designed net and designed factor rows get labels prefixed with
            // the structure name. The two difference rows below keep their own labels.
            group.AddRow(new DisplayableAttributeDefinitionProxy(designedGrossArea)
            {
                Label = currentRoomLevelName + " " + Language.GetLang("LANG_DESIGNED_GROSS")
            });

            var sumRoomDesignedNetArea = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.SumRoomDesignedNetAreaPropertyId)
                );
            group.AddRow(new DisplayableAttributeDefinitionProxy(sumRoomDesignedNetArea)
            {
                Label = currentRoomLevelName + " " + Language.GetLang("LANG_DESIGNED_NET"),
                
            });

            var designedGrossNetFactor = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.DesignedGrossNetFactorPropertyId)
                );
            group.AddRow(new DisplayableAttributeDefinitionProxy(designedGrossNetFactor)
            {
                Label = currentRoomLevelName + " " + Language.GetLang(shortenStringToLength)
            });

            var diffDesignedNetProgrammedNet = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.DiffDesignedNetProgrammedNetPropertyId)
                );
            group.AddRow(diffDesignedNetProgrammedNet);

            var diffDesignedGrossProgrammedGross = areaProperties.First
                (
                    p => p.StringId.OrdinalEquals(RoomLevelPropertyMapper.DiffDesignedGrossProgrammedGrossPropertyId)
                );
            group.AddRow(diffDesignedGrossProgrammedGross);

            // Uses the same depth filter as the planned group, so both groups show the same set of
            // deeper levels.
            var property = allProperties.First(p => p.StringId.OrdinalEquals(RoomLevelMapper.MaxDescendantDepthPropertyId));
            var maxDescendantDepth = (int)Item.GetValue(property);
            roomLevelNames.ForEach(name =>
            {
                if (name.Position <= Item.Depth || name.Position > maxDescendantDepth)
                    return;

                var attribute = propertyMapper.GetPropertyRecursiveById(string.Format("{0}{1}", RoomLevelPropertyMapper.DesignedGrossAreaPerDepthPropertyIdPrefix, name.Position));
                // The help text names both the deeper level and the current level, for example the
                // "Room" area under a "Floor" level.
                attribute.OverrideHelpText(Language.Get("LANG_TOOLTIP_DESIGNED_GROSS_AREA_PER_DEPTH", name.Name, currentRoomLevelName));
                group.AddRow(attribute);
            });
           
            return group;
        }

        private string GetCurrentRoomFunctionStructureName()
        {
            // Level name positions share their numbering with Item.Depth. When no name has that
            // position, a generic localized room level label is used.
            var currentRoomLevelName = mapperSettings.RoomLevelNames.ToList().FirstOrDefault(x => x.Position == Item.Depth);
            return currentRoomLevelName != null ? currentRoomLevelName.Name : Language.GetLang("LANG_ROOM_LEVEL");
        }

        private bool OnSaveRoomLevel()
        {
            // Returns false when no callback is set; otherwise it returns whatever the host's
            // callback reports.
            return SaveCallback != null && SaveCallback();
        }
    }
}
