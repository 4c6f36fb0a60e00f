/*
 * Supplies the property pane for a project entity: its icon, label, read-only rules, a flat list
 * of attribute definitions, and a grouped row layout. Both lists branch on the current perspective
 * module; outside Rooms only the name is offered, while in Rooms the area figures are built up
 * from the project mapper. Room group types with areas enabled come from the mapper settings and
 * decide which gross area figures appear. When any such type exists, project-level gross rows are
 * dropped and per-group-type rows are added instead. The grouped layout reads values from Item, so
 * it returns an empty collection while no item is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Desktop.Rooms.PropertyPane.PropertyChangedActions;
using Languages;

namespace Desktop.Rooms.PropertyPane
{
    public class ProjectEntityDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<ProjectEntity>
    {
        private readonly IUserPermission userPermission;
        private readonly IIconHelper iconHelper;
        private readonly IProjectEntityDisplayablePropertyMapperSettings mapperSettings;
        private readonly IPerspectiveModule perspectiveModule;
        private readonly IItemPropertyMapper<ProjectEntity> projectPropertyMapper;
        private readonly IItemPropertyMapper<RoomGroupType> groupTypePropertyMapper;
        /// <summary>
        /// Sequence taken from the settings once in the constructor; every Any, Where and Select
        /// below enumerates it again.
        /// </summary>
        private readonly IEnumerable<RoomGroupType> roomGroupTypesWithAreasEnabled;

        public ProjectEntityDisplayablePropertiesProvider(ISqlExecuterWithParams executer,IUserPermission userPermission,IIconHelper iconHelper,
            IProjectEntityDisplayablePropertyMapperSettings mapperSettings, IPerspectiveModule perspectiveModule,IItemPropertyMapperFactory itemPropertyMapperFactory)
            :base(executer,itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.iconHelper = iconHelper;
            this.mapperSettings = mapperSettings;
            this.perspectiveModule = perspectiveModule;
            // The project mapper lays out the rows, while the group type mapper is used only to
            // read values off RoomGroupType objects in the per-group-type rows.
            this.projectPropertyMapper = itemPropertyMapperFactory.Get<ProjectEntity>();
            this.groupTypePropertyMapper = itemPropertyMapperFactory.Get<RoomGroupType>();
            this.roomGroupTypesWithAreasEnabled = mapperSettings.RoomGroupTypesWithAreasEnabled;
        }

        public override object Icon => iconHelper.GetIcon("NewProjectIcon");

        /// <summary>
        /// Null while no item is selected.
        /// </summary>
        public override string Label => Item?.Name;

        /// <summary>
        /// Pane-wide rule: only admins edit; IsPropertyReadOnly loosens this for the designed gross
        /// area.
        /// </summary>
        public override bool IsReadOnly => !userPermission.IsAdmin;

        /// <summary>
        /// Builds the flat attribute list: outside Rooms just the name; in Rooms the base
        /// properties, then properties from the four area groups, then per-group-type figures, then
        /// room count and max room level depth.
        /// </summary>
        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<ProjectEntity> propertyMapper)
        {
            if(perspectiveModule.ModuleType != ModuleType.Rooms)
            {
                var attributeDefinitions = new List<AttributeDefinition>();
                attributeDefinitions.Add(propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.NamePropertyId));
                return attributeDefinitions;
            }
            var roomsModuleAttributeDefinitions = new List<AttributeDefinition>();
            roomsModuleAttributeDefinitions.AddRange(propertyMapper.GetBaseProperties());
            // groupsToInclude runs once per property because it sits in the lambda; the query is
            // deferred, so the exclusion filter below is applied before AddRange enumerates it.
            var allProperties = propertyMapper.GetAllProperties().Where(p => groupsToInclude().Contains(p.AttributeGroup));
            if (roomGroupTypesWithAreasEnabled.Any())
            {
                // These are the same four rows that the Create methods omit from the project areas
                // and designed areas groups when group types have areas, so the flat list and the
                // layout stay in step.
                var propertiesToExclude = new List<string> { ProjectEntityMapper.ProjectGrossNetFactorPropertyId, ProjectEntityMapper.ProjectDesignedGrossAreaPropertyId, ProjectEntityPropertyMapper.ComputedProgrammedGrossAreaPropertyId, ProjectEntityPropertyMapper.ComputedDesignedGrossAreaPropertyId };
                allProperties = allProperties.Where(p => !propertiesToExclude.Contains(p.StringId));
            }

            roomsModuleAttributeDefinitions.AddRange(allProperties);
            // Ids are built from the group type id, e.g. Id 7 gives "7_programmed_gross_area" and
            // "7_sum_designed_gross_area"; they must match the ids used in
            // CreateAllEnabledGroupAreaPropertiesGroups.
            roomGroupTypesWithAreasEnabled.Where(groupType => groupType.EnableAreas.Equals(true)).ToList().ForEach(groupType =>
            {
                roomsModuleAttributeDefinitions.Add(propertyMapper.GetPropertyRecursiveById($"{groupType.Id}_programmed_gross_area"));
                roomsModuleAttributeDefinitions.Add(propertyMapper.GetPropertyRecursiveById($"{groupType.Id}_sum_designed_gross_area"));
            });   
            roomsModuleAttributeDefinitions.Add(propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.NoRoomsPropertyId));
            roomsModuleAttributeDefinitions.Add(propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.MaxRoomLevelDepthPropertyId));
            return roomsModuleAttributeDefinitions;
        }

        /// <summary>
        /// Display order in Rooms: project areas, one group per group type with areas, planned,
        /// programmed, designed.
        /// </summary>
        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
        {
            // Needed because the planned and designed groups call Item.GetValue to read the max
            // room level depth.
            if (Item == null)
            {
                return new DisplayablePropertiesGroupCollection();
            }

            var res = new DisplayablePropertiesGroupCollection();
            if (perspectiveModule.ModuleType != ModuleType.Rooms)
            {
                res.AddGroup(CreateSimplePropertiesGroup(projectPropertyMapper));
                return res;
            }

            // Creation order does not matter here; the AddGroup calls below fix the display order.
            var projectAreasGroup = CreateProjectAreasPropertiesGroup(projectPropertyMapper);
            var plannedGroup = CreatePlannedAreasPropertiesGroup(projectPropertyMapper);
            var programmedGroup = CreateProgrammedAreasPropertiesGroup(projectPropertyMapper);
            var designedGroup = CreateDesignedAreasPropertiesGroup(projectPropertyMapper);

            res.AddGroup(projectAreasGroup);
            CreateAllEnabledGroupAreaPropertiesGroups(projectPropertyMapper).ForEach(group => res.AddGroup(group));
            res.AddGroup(plannedGroup);
            res.AddGroup(programmedGroup);
            res.AddGroup(designedGroup);

            // Both definitions come from the same project mapper that built the rows, so the
            // actions act on the definitions shown.
            var roomLevelGrossNetFactor = projectPropertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.RoomLevelGrossNetFactorPropertyId);
            var roomLevelGrossNetFactorPercent = projectPropertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.RoomLevelGrossNetFactorAsPercentPropertyId);

            // The two actions keep the factor and its percent form in step in both directions.
            // Each holds both definitions, so both must come from the same mapper. The actions are
            // set only in the room perspective (the area figures); outside it, PropertyActions keeps whatever value it had
            // before.
            PropertyActions = new List<IPropertyAction>
            {
                new UpdateRelatedPropertiesOnRoomLevelGrossNetFactorChange(roomLevelGrossNetFactor, roomLevelGrossNetFactorPercent),
                new UpdateRelatedPropertiesOnRoomLevelGrossNetFactorAsPercentChange(roomLevelGrossNetFactor, roomLevelGrossNetFactorPercent)
            };

            return res;
        }

        /// <summary>
        /// Percent factor follows the pane-wide admin rule; designed gross area is editable by
        /// admins or users with at least Update room rights; every other id falls back to the base
        /// rule.
        /// </summary>
        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            if (definition.Id.OrdinalEquals(ProjectEntityMapper.RoomLevelGrossNetFactorAsPercentPropertyId))
            {
                return IsReadOnly;
            }
            if (definition.Id.OrdinalEquals(ProjectEntityMapper.ProjectDesignedGrossAreaPropertyId))
            {
                // E.g. a non-admin with Update rights gets false (editable); a non-admin below
                // Update gets true (read-only).
                return !userPermission.RoomRights.HasAtLeast(PermissionLevel.Update) && !userPermission.IsAdmin;
            }
            return base.IsPropertyReadOnly(definition);
        }

        /// <summary>
        /// Untitled group holding only the name, used outside Rooms.
        /// </summary>
        private DisplayablePropertiesGroup CreateSimplePropertiesGroup(IItemPropertyMapper propertyMapper)
        {
            var group = new DisplayablePropertiesGroup(string.Empty);
            var namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.NamePropertyId);
            group.AddRow(namePD);
            return group;
        }

        /// <summary>
        /// Rows: name, room count and planned gross area; the gross net factor and computed
        /// programmed and designed gross rows are added only when no group type has areas.
        /// </summary>
        private DisplayablePropertiesGroup CreateProjectAreasPropertiesGroup(IItemPropertyMapper propertyMapper)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROJECT_AREAS"));
            var namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.NamePropertyId);

            group.AddRow(namePD);
            // namePD is reused for every row; each new definition gets a width of 120, the name
            // row keeps its own width.
            namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.NoRoomsPropertyId);
            namePD.OverrideWidth(120);
            group.AddRow(namePD);
            namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.PlannedGrossAreaPropertyId);
            namePD.OverrideWidth(120);
            group.AddRow(namePD);
            if (!roomGroupTypesWithAreasEnabled.Any())
            {
                namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.ProjectGrossNetFactorPropertyId);
                namePD.OverrideWidth(120);
                group.AddRow(namePD);
                namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.ComputedProgrammedGrossAreaPropertyId);
                namePD.OverrideWidth(120);
                group.AddRow(namePD);
                namePD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.ComputedDesignedGrossAreaPropertyId);
                namePD.OverrideWidth(120);
                group.AddRow(namePD);
            }
            return group;
        }
        private IList<DisplayablePropertiesGroup> CreateAllEnabledGroupAreaPropertiesGroups(IItemPropertyMapper propertyMapper)
        {
            // One group per group type, titled with the project areas caption followed by the type
            // name. Both rows get a value override that ignores the definition and project passed
            // in and reads the captured group type's total programmed or summed designed gross
            // area instead; ToList runs these overrides once, here.
            return roomGroupTypesWithAreasEnabled.Select(groupType =>
            {
                var group = new DisplayablePropertiesGroup($"{Language.GetLang("LANG_PROJECT_AREAS")} {groupType.Name}");
                var groupDefinition = propertyMapper.GetPropertyRecursiveById($"{groupType.Id}_programmed_gross_area");
                groupDefinition.OverrideWidth(120);
                // groupType is captured per iteration, so each row reads its own group type.
                OverrideGetValue(groupDefinition, (definition, projectEntity) => groupType.GetValue(groupTypePropertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.TotalComputedProgrammedGrossAreaPropertyId)));

                group.AddRow(groupDefinition);
                groupDefinition = propertyMapper.GetPropertyRecursiveById($"{groupType.Id}_sum_designed_gross_area");
                groupDefinition.OverrideWidth(120);
                OverrideGetValue(groupDefinition, (definition, projectEntity) => groupType.GetValue(groupTypePropertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.SumDesignedGrossAreaPropertyId)));
                // The designed row is shown through a proxy with a built label: the sum caption,
                // the type name, then the designed gross area caption, separated by spaces.
                var dps = new DisplayableAttributeDefinitionProxy(groupDefinition)
                {
                    Label = Language.GetLang("LANG_SUM") + " " + groupType.Name + " " + Language.GetLang("LANG_DESIGNED_GROSS_AREA"),
                    ValueUpdateBehavior = ValueUpdateBehavior.Default
                };
                group.AddRow(new DisplayablePropertiesRow(dps));
                return group;
            }).ToList();
        }

        /// <summary>
        /// Planned areas: the gross net factor as percent and as factor, then one planned gross
        /// area row per function structure level up to the project's max room level depth.
        /// </summary>
        private DisplayablePropertiesGroup CreatePlannedAreasPropertiesGroup(IItemPropertyMapper propertyMapper)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS"));
            var enabledRoomFunctionStructureNames = mapperSettings.RoomFunctionStructureNames.ToList();
            var mainStructureName = mapperSettings.GetMainRoomFunctionStructureName;

            var tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.RoomLevelGrossNetFactorAsPercentPropertyId);
            tmpPD.OverrideWidth(120);
            // Wrapped in a proxy that sets IsReadOnly false on the row.
            group.AddRow(new DisplayableAttributeDefinitionProxy(tmpPD) { IsReadOnly = false });

            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.RoomLevelGrossNetFactorPropertyId);
            // The main structure name fills all three placeholders of the tooltip text.
            tmpPD.OverrideHelpText(Language.Get("LANG_TOOLTIP_DEFAULT_FUNCTION_GROSS_NET_FACTOR", mainStructureName, mainStructureName, mainStructureName));
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);

            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.MaxRoomLevelDepthPropertyId);
            // Requires Item to be set; GetDisplayablePropertiesGroupCollection checks this before
            // calling.
            var maxRoomLevelDepth = Convert.ToInt32(Item.GetValue(tmpPD));

            enabledRoomFunctionStructureNames.ForEach(name =>
            {
                // return inside ForEach only skips this name; e.g. with max depth 2 and positions
                // 1, 2 and 3, rows are added for 1 and 2.
                if (name.Position > maxRoomLevelDepth)
                {
                    return;
                }
                // Id is the per-depth prefix plus the position, e.g. prefix followed by 2 for
                // level 2.
                tmpPD = propertyMapper.GetPropertyRecursiveById(
                    $"{ProjectEntityPropertyMapper.PlannedGrossAreaPerDepthPropertyIdPrefix}{name.Position}");
                group.AddRow(tmpPD);
            });
            return group;
        }

        /// <summary>
        /// Fixed rows: average room gross net factor, and summed programmed net and gross areas.
        /// </summary>
        private DisplayablePropertiesGroup CreateProgrammedAreasPropertiesGroup(IItemPropertyMapper propertyMapper)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROGRAMMED_AREAS"));
            var tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.AverageRoomGrossNetFactorPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.SumRoomProgrammedNetAreaPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.SumRoomProgrammedGrossAreaPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            return group;
        }
        /// <summary>
        /// Designed areas: the project designed gross area only when no group type has areas, then
        /// fixed sums, factor and difference rows, then one designed gross row per level up to the
        /// max room level depth.
        /// </summary>
        private DisplayablePropertiesGroup CreateDesignedAreasPropertiesGroup(IItemPropertyMapper propertyMapper)
        {
            var group = new DisplayablePropertiesGroup(Language.GetLang("LANG_DESIGNED_AREAS"));
            if (!roomGroupTypesWithAreasEnabled.Any())
            {
                var designedProjectAreaPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.ProjectDesignedGrossAreaPropertyId);
                designedProjectAreaPD.OverrideWidth(120);
                group.AddRow(designedProjectAreaPD);
            }
            var tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.SumRoomDesignedNetAreaPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.AverageDesignedGrossNetFactorPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.GrossComponentPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.DiffDesignedNetProgrammedNetPropertyId);
            tmpPD.OverrideWidth(120);
            group.AddRow(tmpPD);
            var enabledRoomFunctionStructureNames = mapperSettings.RoomFunctionStructureNames.ToList();
            var mainStructureName = mapperSettings.GetMainRoomFunctionStructureName;
            // The tooltip takes the main structure name as its one placeholder.
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityPropertyMapper.DiffDesignedGrossProgrammedGrossPropertyId);
            tmpPD.OverrideWidth(120);
            tmpPD.OverrideHelpText(Language.Get("LANG_TOOLTIP_PROJECT_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS",mainStructureName));
            group.AddRow(tmpPD);
            tmpPD = propertyMapper.GetPropertyRecursiveById(ProjectEntityMapper.MaxRoomLevelDepthPropertyId);
            var maxRoomLevelDepth = Convert.ToInt32(Item.GetValue(tmpPD));

            // Same depth filter as the planned group: names with Position above the max depth are
            // skipped.
            enabledRoomFunctionStructureNames.ForEach(name =>
            {
                if (name.Position > maxRoomLevelDepth)
                {
                    return;
                }
                tmpPD = propertyMapper.GetPropertyRecursiveById(
                    $"{ProjectEntityPropertyMapper.DesignedGrossAreaPerDepthPropertyIdPrefix}{name.Position}");
                group.AddRow(tmpPD);
            });
            return group;
        }

        /// <summary>
        /// Captions of the four area groups, also used as titles by the Create methods;
        /// GetAttributesForPropertyPane keeps a property only when its AttributeGroup equals one of
        /// these localized texts.
        /// </summary>
        private string[] groupsToInclude()
        {
            return new[]
            {
                Language.GetLang("LANG_PROJECT_AREAS"),
                Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS"),
                Language.GetLang("LANG_PROGRAMMED_AREAS"),
                Language.GetLang("LANG_DESIGNED_AREAS")
            };
        }
    }
}
