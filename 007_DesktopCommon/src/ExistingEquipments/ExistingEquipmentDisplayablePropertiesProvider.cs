/*
 * Describes how one existing-equipment item appears in a property panel: its icon, label, two-line
 * change-history subtitle, read-only state and grouped field definitions.
 * GetDisplayablePropertiesGroupCollection builds four groups. In the connections group it ties the
 * article field to a room field through an UpdateRoomFieldOnArticleChange action kept in
 * PropertyActions. IsPropertyReadOnly consults those actions before falling back to the base
 * rules, and the room selection command reads the current article back through the same action.
 * SetIsMultiSelectMode must be called before the groups are built to lock the room field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.Resources.WPF;
using Frontend.WPF.Icons;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;
using StringExtensions = Infrastructure.Extensions.StringExtensions;

namespace Desktop.Common.ExistingEquipments
{
    public class ExistingEquipmentDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<ExistingEquipment>, ICustomMultiSelectBehaviorDisplayablePropertiesProvider
    {
        private readonly Mediator scope;
        private readonly IIconHelper iconHelper;
        private readonly IUserPermission userPermission;
        private readonly ICommandFactory commandFactory;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly Func<IColumnBuilder<Occurrence>> createColumnBuilder;
        private readonly IListExporter listExporter;
        private UpdateRoomFieldOnArticleChange updateRoomFieldAction;
        /// <summary>
        /// Set only by SetIsMultiSelectMode and never cleared; read when the room field's read-only
        /// state is built.
        /// </summary>
        private bool isInMultiSelectMode;

        public override object Icon => iconHelper.GetIcon("ExistingItemIcon");
        /// <summary>
        /// Empty unless the item has a creation date other than DateTime.MinValue, a creator and
        /// both last-changed attributes. Otherwise the first line holds the translated created
        /// label, the creation date and the creator's full name. The second line holds the
        /// translated updated label, the last-changed value and the last-changed-by value.
        /// </summary>
        public override string SubTitle
        {
            get
            {
                var propertyMapper = (ExistingEquipmentPropertyMapper)propertyMapperFactory.Get<ExistingEquipment>();
                DbAttributeDefinition lastChangedBy = propertyMapper.LastChangedByProperty;
                DbAttributeDefinition lastChangedAt = propertyMapper.LastChangedProperty;
                
                if (Item.Created == DateTime.MinValue || Item.CreatedBy == null || !Item.HasAttribute(lastChangedAt) || !Item.HasAttribute(lastChangedBy))
                    return string.Empty;

                return StringExtensions.FormatWith("{0} {1} {2}\n{3} {4} {5}",
                    Language.GetLang("LANG_CREATED"),
                    Item.Created,
                    Item.CreatedBy.FullName,
                    Language.GetLang("LANG_UPDATED"),
                    Item.GetValue(lastChangedAt),
                    Item.GetValue(lastChangedBy));
            }
        }

        public override bool IsReadOnly => Item.IsReadOnly(userPermission);
        public override string Label => Language.GetLang("LANG_EXISTING_EQUIPMENT") + ": " + Item.Name;

        /// <summary>
        /// The item mapper factory parameter goes only to the base class, while
        /// propertyMapperFactory is kept for this class's own lookups in SubTitle, the definitions
        /// and the room command.
        /// </summary>
        public ExistingEquipmentDisplayablePropertiesProvider(
            Mediator scope,
            ISqlExecuterWithParams executer,
            IIconHelper iconHelper,
            IUserPermission userPermission,
            ICommandFactory commandFactory,
            IDbItemBuilderFactory builderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            Func<IColumnBuilder<Occurrence>> createColumnBuilder,
            IListExporter listExporter,
            IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.iconHelper = iconHelper;
            this.userPermission = userPermission;
            this.commandFactory = commandFactory;
            this.builderFactory = builderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.createColumnBuilder = createColumnBuilder;
            this.listExporter = listExporter;
            this.scope = scope;
        }

        /// <summary>
        /// One-way switch; it affects only definitions built after the call, since the room field
        /// reads the flag while GetDisplayablePropertiesGroupCollection runs.
        /// </summary>
        public void SetIsMultiSelectMode()
        {
            isInMultiSelectMode = true;
        }

        /// <summary>
        /// Flattens the grouped definitions and appends the last-changed-by, last-changed and
        /// creator username properties, which appear in no group.
        /// </summary>
        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            var propertyMapper = (ExistingEquipmentPropertyMapper)propertyMapperFactory.Get<ExistingEquipment>();
            var properties = GetDisplayablePropertiesGroupCollection().Definitions.ToList();
            properties.Add(propertyMapper.LastChangedByProperty);
            properties.Add(propertyMapper.LastChangedProperty);
            properties.Add(propertyMapper.GetProperty(x => x.CreatedBy.Username));
            return properties;
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<ExistingEquipment> propertyMapper)
        {
            var collection = new DisplayablePropertiesGroupCollection();
            // Replaced on every build, so IsPropertyReadOnly sees only the actions of the latest
            // collection.
            PropertyActions = new List<IPropertyAction>();

            var generalMarks = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Name));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.RegistrationNumber));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Model));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Manufacturer));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Code));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Supplier));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Status));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.PurchaseDate));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.DifferentSpecificationStatus));
            generalMarks.AddRow(propertyMapper.GetProperty(x => x.Comment));
            collection.AddGroup(generalMarks);

            var costsGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_TENDER_COST_BUDGET"));
            costsGroup.AddRow(propertyMapper.GetProperty(x => x.Price));
            costsGroup.AddRow(propertyMapper.GetProperty(x => x.TransferCost));
            costsGroup.AddRow(propertyMapper.GetProperty(x => x.UpgradeCost));
            costsGroup.AddRow(propertyMapper.GetProperty(x => x.Value));
            collection.AddGroup(costsGroup);

            var placement = new DisplayablePropertiesGroup(Language.GetLang("LANG_PRESENT_PLACEMENT"));
            placement.AddRow(propertyMapper.GetProperty(x => x.CurrentBuilding));
            placement.AddRow(propertyMapper.GetProperty(x => x.CurrentRoomLevel1));
            placement.AddRow(propertyMapper.GetProperty(x => x.CurrentRoomLevel2));
            placement.AddRow(propertyMapper.GetProperty(x => x.CurrentRoom));
            collection.AddGroup(placement);

            var connections = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));
            // The article field edits through SelectSingleArticleCommand and shows the article's
            // NumberAndName.
            AttributeDefinition articleDef = DisplayablePropertyBuilder.GetCommandAttribute(
                x => x.Article, propertyMapper,
                Language.GetLang("LANG_ARTICLE"), Language.GetLang("LANG_EXISTING_EQUIPMENT"), commandFactory.Create<SelectSingleArticleCommand>(), x => x.NumberAndName);

            // The command gets GetArticle as a delegate because updateRoomFieldAction is assigned
            // further down. It also receives the Item current at build time.
            var selectSingleRoomCommand = new SelectSingleRoomCommand(scope, () => GaltenixClient.Current.MainWindow, builderFactory, propertyMapperFactory, GetArticle, createColumnBuilder, Item, listExporter);
            var customRoomDef = new CustomGetSetAttributeDefinition<ExistingEquipment>(Language.Get("LANG_ROOM"), Language.Get("LANG_ROOM"), "custom_room_attribute");
            // Any value that is not a Room, null included, clears the room and resets QuantityId
            // to 0; a Room is assigned as is.
            customRoomDef.SetValueAction = (equipment, value) =>
            {
                var room = value as Room;
                if (room != null)
                    equipment.Room = room;
                else
                {
                    equipment.Room = null;
                    equipment.QuantityId = 0;
                }
            };
            customRoomDef.OverrideCommand(selectSingleRoomCommand);
            customRoomDef.OverrideControlType(ControlType.Button);
            // Locked when the item has no article, when the user's default equipment rights are
            // below ReadUpdateDelete, or in multi-select mode. For example, an item with an
            // article, a user holding ReadUpdateDelete and no multi-select gives an editable
            // field.
            customRoomDef.OverrideIsReadOnly(Item.Article == null || !userPermission.DefaultEquipmentRights.HasAtLeast(PermissionLevel.ReadUpdateDelete) || isInMultiSelectMode);
            customRoomDef.OverrideDisplayMemberPath("FunctionNumberAndName");
            // A null item or null room yields null, so a missing room shows as blank.
            customRoomDef.GetValueFunc = equipment => equipment?.Room?.FunctionNumberAndName;

            // Starts from the room field's read-only state. LockedRegardlessOfArticle keeps only
            // the rights and multi-select conditions, without the article check.
            updateRoomFieldAction = new UpdateRoomFieldOnArticleChange(articleDef, customRoomDef, Item)
            {
                PropertyShouldNowBeReadOnly = customRoomDef.IsReadOnly,
                LockedRegardlessOfArticle = !userPermission.DefaultEquipmentRights.HasAtLeast(PermissionLevel.ReadUpdateDelete) || isInMultiSelectMode
            };
            PropertyActions.Add(updateRoomFieldAction);

            // Rows appear in order: article, specification status, room.
            connections.AddRow(articleDef);
            connections.AddRow(GetSpecificationProperty(propertyMapper));
            connections.AddRow(customRoomDef);
            collection.AddGroup(connections);

            return collection;
        }

        /// <summary>
        /// Before any collection is built, PropertyActions is null and the base rules apply.
        /// Afterwards the first action targeting the definition decides, which here can only be the
        /// room field, and all other definitions fall back to the base.
        /// </summary>
        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            if (PropertyActions == null)
                return base.IsPropertyReadOnly(definition);

            var action = PropertyActions.FirstOrDefault(i => i.TargetDefinition.Equals(definition));
            if (action != null)
                return action.PropertyShouldNowBeReadOnly;

            return base.IsPropertyReadOnly(definition);
        }

        /// <summary>
        /// Computed text: empty for an item without an article or not yet saved. Otherwise the
        /// stored value is cast to bool and picks the changed or not-changed translation, so an
        /// item with an article, already saved and holding true shows the changed text. The status
        /// definition is listed as the sole dependency.
        /// </summary>
        private static FunctionAttributeDefinition<ExistingEquipment, string> GetSpecificationProperty(IItemPropertyMapper<ExistingEquipment> propertyMapper)
        {
            DbAttributeDefinition specificationChangedDef = ((ExistingEquipmentPropertyMapper)propertyMapper).SpecificationStatusProperty;
            var attribute = new FunctionAttributeDefinition<ExistingEquipment, string>(
                specificationChangedDef.SelectAs,
                specificationChangedDef.LabelFormat,
                ee => ee.Article == null || ee.IsNew
                    ? string.Empty
                    : (bool)ee.GetValue(specificationChangedDef) ? Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_CHANGED") : Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_NOT_CHANGED"),
                new[] { specificationChangedDef });
            return attribute;
        }

        /// <summary>
        /// Null until the connections group has been built; afterwards it returns the action's
        /// current source article, and it is passed to SelectSingleRoomCommand.
        /// </summary>
        private Article GetArticle() => updateRoomFieldAction?.SourceArticle;
    }
}
