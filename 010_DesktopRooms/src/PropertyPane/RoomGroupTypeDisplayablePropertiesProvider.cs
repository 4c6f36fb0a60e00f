/*
 * Builds the property pane content for a room group type: an icon, a label from the item's name, a
 * read-only flag from the user's room write permission, and the grouped rows of editable and
 * computed properties. GetDisplayablePropertyDefinitions flattens the same groups that
 * GetDisplayablePropertiesGroupCollection builds, so the flat list and the grouped view cannot
 * drift apart. Each row comes from a RoomGroupType mapper taken from
 * LegacyItemPropertyMapperFactory. The room group service supplies the classification choices. The
 * area groups depend on the current Item, so the rows shown change when EnableAreas changes.
 */
using Desktop.Common;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Languages;
using System.Collections.Generic;
using Domain.Services.Rooms;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Data;
using Frontend.WPF.Icons;

namespace Desktop.Rooms.PropertyPane
{
    public class RoomGroupTypeDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<RoomGroupType>
    {
        private readonly IUserPermission userPermission;
        private readonly IRoomGroupService groupService;
        private readonly IIconHelper iconHelper;

        public RoomGroupTypeDisplayablePropertiesProvider(ISqlExecuterWithParams executer, 
                                                          IUserPermission userPermission, 
                                                          IRoomGroupService groupService,
                                                          IIconHelper iconHelper,
                                                          IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.groupService = groupService;
            this.iconHelper = iconHelper;
        }

        public override object Icon
        {
            get { return iconHelper.GetIcon("ClassificationIcon"); }
        }

        public override bool IsReadOnly
        {
            get 
            {
                // A new permission check is built on every read rather than kept in a field, so
                // the flag reflects the permission object's state at the time of asking. The pane
                // is read-only exactly when write-room permission is missing.
                return !new HasAtLeastWriteRoomPermission(userPermission).HasPermission;
            }
        }

        public override string Label
        {
            // A null name yields an empty label, never null.
            get { return Item.Name ?? string.Empty; }
        }

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            // Definitions come from the grouped build below, so the flat list follows group order
            // and then row order within each group.
            var result = GetDisplayablePropertiesGroupCollection().Definitions;
            return result.AsList();
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
        {
            // A fresh mapper is requested on every call; nothing is cached between builds.
            var propertyMapper = LegacyItemPropertyMapperFactory.Create<RoomGroupType>();
            var propertyGroups = new DisplayablePropertiesGroupCollection();

            var generalMarks = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Name));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Description).AsMultiline());
            // The room count row is looked up by property id through the recursive lookup rather
            // than by a member expression.
            generalMarks.AddRow(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.RoomCountPropertyId));
            propertyGroups.AddGroup(generalMarks);

            var ifcClassification = new DisplayablePropertiesGroup(Language.GetLang("LANG_IFC_CATEGORIES"));
            // The classification row becomes an editable combo box whose choices are the IFC
            // classifications returned by the service at build time.
            ifcClassification.AddRow(propertyMapper.GetProperty(x => x.Classification).AsComboBoxEditable(groupService.GetIfcClassications()));
            ifcClassification.AddRow(propertyMapper.GetProperty(x => x.ClassificationUrl));
            propertyGroups.AddGroup(ifcClassification);

            var viewfilterGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_VIEW_FILTER"));
            propertyGroups.AddGroup(viewfilterGroup);

            // The three area groups are built only when the item has areas enabled; otherwise the
            // collection ends after the view filter group.
            if (Item.EnableAreas)
            {
                // The item's name is appended to the header, so for a group named "Ward" the
                // header reads the localized prefix followed by " Ward".
                var areaGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROJECT_AREAS_FROM") + " " + Item.Name);
                areaGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.TotalComputedProgrammedGrossAreaPropertyId));
                propertyGroups.AddGroup(areaGroup);

                var programminAreaGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROGRAMMED_AREAS"));
                programminAreaGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.TotalComputedFunctionalGrossAreaPropertyId));
                programminAreaGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.TotalComputedProgrammedNetAreaPropertyId));
                programminAreaGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.AverageGrossNetFactorPropertyId));
                propertyGroups.AddGroup(programminAreaGroup);

                var desingedAreasGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_DESIGNED_AREAS"));
                // The designed gross area row is wrapped in a proxy so it can carry a label built
                // from the item's name, and so its value is committed when the field loses focus.
                desingedAreasGroup.AddRow(new DisplayablePropertiesRow(new DisplayableAttributeDefinitionProxy(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.SumDesignedGrossAreaPropertyId))
                {  
                    Label = Language.GetLang("LANG_SUM") + " " + Item.Name + " " + Language.GetLang("LANG_DESIGNED_GROSS_AREA"),
                    ValueUpdateBehavior = ValueUpdateBehavior.LostFocus
                }));
                // The net designed area row is added unwrapped, so it keeps the mapper's own label
                // and update behaviour.
                desingedAreasGroup.AddRow(propertyMapper.GetPropertyRecursiveById(RoomGroupTypePropertyMapper.TotalComputedDesignedNetAreaPropertyId));
                propertyGroups.AddGroup(desingedAreasGroup);
            }

            return propertyGroups;
        }
    }
}
