/*
 * Defines the default grid columns for room template occurrences in an equipment list, on top of
 * ColumnProviderBase. Column layouts are kept per equipment list type through a column manager
 * keyed by the type's name. The price column is added only for users allowed to see prices.
 */
namespace Desktop.Rooms.EquipmentList
{
    using Desktop.Rooms.EquipmentList.Shared;
    using Domain;
    using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Infrastructure.Extensions;

    public class EquipmentListRoomTemplateOccurrenceColumnProvider : ColumnProviderBase<TemplateOccurrence>
    {
        private readonly IUserPermission user;
        private readonly EquipmentListType equipmentListType;
        /// <summary>
        /// Created on the first read of ColumnDefinitionsManager and reused afterwards, so one
        /// manager serves the provider's lifetime.
        /// </summary>
        private IColumnManager manager;

        public EquipmentListRoomTemplateOccurrenceColumnProvider(IUserPermission user, IColumnBuilder<TemplateOccurrence> columnBuilder, EquipmentListType equipmentListType)
            : base(columnBuilder)
        {
            this.user = user;
            this.equipmentListType = equipmentListType;
        }

        public override IColumnManager ColumnDefinitionsManager
        {
            // The key embeds the list type name, so a type named Standard yields
            // equipment_list_st_Standard and each list type keeps its own layout.
            get { return this.manager ?? (this.manager = this.ColumnBuilder.CreateColumnManager("equipment_list_st_{0}".FormatWith(this.equipmentListType.Name))); }
        }

        protected override void OnRegisterDefaultColumns(IColumnBuilder<TemplateOccurrence> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Article.Number, 110, GetTemplateWithName("ArticleNumberColumnTemplate"));
            columnBuilder.SetDefaultColumn(x => x.Article.Name, 200);
            columnBuilder.SetDefaultColumn(x => x.Quantity, 50);
            columnBuilder.SetDefaultColumn(x => x.Priority.Priority, 50);

            // Skipping the column here leaves price out of the default columns for users without
            // that permission.
            if (this.user.CanSeePrice)
            {
                columnBuilder.SetDefaultColumn(x => x.Article.Price, 80);
            }

            columnBuilder.SetDefaultColumn(x => x.Article.PriceReference, 60);
            columnBuilder.SetDefaultColumn(x => x.Article.Responsibility.Code, 80);
            columnBuilder.SetDefaultColumn(x => x.Article.BudgetGroup.Code, 50);
            columnBuilder.SetDefaultColumn(x => x.Article.Ase, 40);
            columnBuilder.SetDefaultColumn(x => x.Owner.Name, 70);
            columnBuilder.SetDefaultColumn(x => x.Comment, 60);
        }
    }
}
