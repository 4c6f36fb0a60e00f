/*
 * Supplies the grid column setup for room occurrences of one equipment list type. The default
 * columns are article number, BIM id, article name and comment. A status column is added when the
 * occurrence property mapper exposes one. The column manager is created on first use and keyed by
 * the list type's name.
 */
using System;
using System.Linq;
using Infrastructure.ORM;
using Desktop.Rooms.EquipmentList.Shared;
using Domain;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    public class FinishesRoomOccurrenceColumnProvider : ColumnProviderBase<Occurrence>
    {
        private readonly ItemPropertyMapper<Occurrence> occurrencePropertyMapper;
        private readonly EquipmentListType equipmentListType;

        private readonly Lazy<IColumnManager> manager;

        public FinishesRoomOccurrenceColumnProvider(
            IColumnBuilder<Occurrence> columnBuilder,
            ItemPropertyMapper<Occurrence> occurrencePropertyMapper,
            EquipmentListType equipmentListType)
            : base(columnBuilder)
        {
            this.occurrencePropertyMapper = occurrencePropertyMapper;
            this.equipmentListType = equipmentListType;

            // The manager is built through the ColumnBuilder property, so the first read of
            // ColumnDefinitionsManager also makes the base class register the default columns. The
            // list type name is put into the "equipment_list_st_" key format.
            manager = new Lazy<IColumnManager>(() => ColumnBuilder.CreateColumnManager("equipment_list_st_{0}".FormatWith(this.equipmentListType.Name)));
        }

        public override IColumnManager ColumnDefinitionsManager => manager.Value;

        protected override void OnRegisterDefaultColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Article.Number, 110, GetTemplateWithName("ArticleNumberColumnTemplate"));
            columnBuilder.SetDefaultColumn(x => x.Article.BimId, 80);
            columnBuilder.SetDefaultColumn(x => x.Article.Name, 200);
            columnBuilder.SetDefaultColumn(x => x.Comment, 60);

            // Takes the first mapped property whose string id contains "status_text" under
            // ordinal, case-sensitive matching. If there is none, no status column is registered.
            var statusPropertyColumn = occurrencePropertyMapper.GetAllProperties().FirstOrDefault(x => x.StringId.Contains("status_text", StringComparison.Ordinal));

            if (statusPropertyColumn != null)
            {
                columnBuilder.SetDefaultColumn(
                    statusPropertyColumn,
                    200,
                    GetTemplateWithName("OccurrenceStatusColumnTemplate"));
            }
        }
    }
}
