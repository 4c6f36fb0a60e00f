/*
 * Sets up the default grid columns for an equipment list of occurrences. The set of columns
 * depends on the user's permissions and on the equipment list type. The base class calls
 * OnRegisterDefaultColumns to add the columns. The column manager is created on first use and
 * keyed by the list type, so each list type keeps its own column layout.
 */
using System;
using System.Linq;
using Desktop.Common.Occurrences.Providers;
using Desktop.Rooms.EquipmentList.Shared;
using Domain;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Rooms.EquipmentList
{
    /// <summary>
    /// Registers occurrence columns for one equipment list type.
    /// </summary>
    public class EquipmentListRoomOccurrenceColumnProvider : ColumnProviderBase<Occurrence>
    {
        private readonly IUserPermission user;
        private readonly ItemPropertyMapper<Occurrence> occurrencePropertyMapper;
        private readonly EquipmentListType equipmentListType;
        private readonly IProcurementIconProvider procurementIconProvider;
        /// <summary>
        /// Created on the first read of ColumnDefinitionsManager and reused on every later read.
        /// </summary>
        private IColumnManager manager;

        public EquipmentListRoomOccurrenceColumnProvider(IUserPermission user, IColumnBuilder<Occurrence> columnBuilder, ItemPropertyMapper<Occurrence> occurrencePropertyMapper,
            EquipmentListType equipmentListType, IProcurementIconProvider procurementIconProvider) : base(columnBuilder)
        {
            this.user = user;
            this.occurrencePropertyMapper = occurrencePropertyMapper;
            this.procurementIconProvider = procurementIconProvider;
            this.equipmentListType = equipmentListType;
        }

        /// <summary>
        /// The manager key is built from "equipment_list_{0}" and the list type's Name, so
        /// different list types do not share saved column settings.
        /// </summary>
        public override IColumnManager ColumnDefinitionsManager => manager ?? (manager = ColumnBuilder.CreateColumnManager("equipment_list_{0}".FormatWith(equipmentListType.Name)));

        protected override void OnRegisterDefaultColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            // The procurement icon column is added with the user's tender read right as its last
            // argument, so the right decides how that column is handled.
            columnBuilder.AddIconFor<ProcurementStage>("procurement_icon", Language.GetLang("LANG_PURCHASE"),
                                                       o => o.ProcurementStage,
                                                       s => procurementIconProvider.GetIcon(s),
                                                       user.TenderRights.HasReadPermission());
            columnBuilder.SetDefaultColumn(x => x.Article.Number, 110, GetTemplateWithName("ArticleNumberColumnTemplate"));
            columnBuilder.SetDefaultColumn(x => x.Article.Name, 200);
            columnBuilder.SetDefaultColumn(x => x.Quantity, 50);
            columnBuilder.SetDefaultColumn(x => x.ExistingQuantity, 50);
            columnBuilder.SetDefaultColumn(x => x.Priority.Priority, 90);
            // The price column is registered only for users allowed to see prices. Other users
            // have no price column at all.
            if (user.CanSeePrice)
            {
                columnBuilder.SetDefaultColumn(x => x.Article.Price, 80);
            }
            columnBuilder.SetDefaultColumn(x => x.Article.Responsibility.Code, 50);
            columnBuilder.SetDefaultColumn(x => x.Article.BudgetGroup.Code, 50);
            columnBuilder.SetDefaultColumn(x => x.Article.Ase, 40);
            columnBuilder.SetDefaultColumn(x => x.Owner.Name, 70);

            // These two columns show codes, so their headers are replaced with the budget group
            // and responsibility labels.
            columnBuilder.OverrideColumnHeader(x => x.Article.BudgetGroup.Code, Language.GetLang("LANG_BUDGETGROUP"));
            columnBuilder.OverrideColumnHeader(x => x.Article.Responsibility.Code, Language.GetLang("LANG_RESPONSIBILITY"));

            // The status column is found by its attribute StringId, not by a property expression.
            // First throws InvalidOperationException if no mapped property's StringId contains
            // "status_text".
            var statusAttributeDefinition = occurrencePropertyMapper.GetAllProperties().First(x => x.StringId.Contains("status_text", StringComparison.Ordinal));
            columnBuilder.SetDefaultColumn(statusAttributeDefinition, 200, GetTemplateWithName("OccurrenceStatusColumnTemplate"));

            // Comment is registered last, so it follows the status column in the default order.
            columnBuilder.SetDefaultColumn(x => x.Comment, 60);
        }
    }
}
