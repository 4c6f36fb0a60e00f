/*
 * Supplies the grid column setup for template occurrences of one equipment list type. It registers
 * the same four default columns as the room occurrence provider but no status column. Its column
 * manager is created lazily on first use.
 */
using System;
using Desktop.Rooms.EquipmentList.Shared;
using Domain;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    public class FinishesRoomTemplateOccurrenceColumnProvider : ColumnProviderBase<TemplateOccurrence>
    {
        private readonly EquipmentListType equipmentListType;

        private readonly Lazy<IColumnManager> manager;

        public FinishesRoomTemplateOccurrenceColumnProvider(
            IColumnBuilder<TemplateOccurrence> columnBuilder,
            EquipmentListType equipmentListType)
            : base(columnBuilder)
        {
            this.equipmentListType = equipmentListType;

            // Uses the same "equipment_list_st_" key format as the room occurrence provider, so a
            // given list type name gives the same manager key in both. Building through
            // ColumnBuilder registers the defaults first.
            manager = new Lazy<IColumnManager>(() => ColumnBuilder.CreateColumnManager("equipment_list_st_{0}".FormatWith(this.equipmentListType.Name)));
        }

        public override IColumnManager ColumnDefinitionsManager => manager.Value;

        protected override void OnRegisterDefaultColumns(IColumnBuilder<TemplateOccurrence> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Article.Number, 110, GetTemplateWithName("ArticleNumberColumnTemplate"));
            columnBuilder.SetDefaultColumn(x => x.Article.BimId, 80);
            columnBuilder.SetDefaultColumn(x => x.Article.Name, 200);
            columnBuilder.SetDefaultColumn(x => x.Comment, 60);
        }
    }
}
