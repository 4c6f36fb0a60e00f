/*
 * Maps TemplateOccurrence to template_occurrence_view, with article_std_room_quantity given as the
 * second table name. Room, article and quantity ids identify the row, and the source table,
 * permission and sub id come back as read-only columns. Related article, room template, equipment
 * list, category, owner and priority are attached through foreign keys, owner and priority keyed
 * by text. Reloading adds the sub id to the key attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class TemplateOccurrenceMapper : DbItemMapper<TemplateOccurrence>
    {
        public TemplateOccurrenceMapper() : base("template_occurrence_view", "article_std_room_quantity")
        {
            // The three ids together identify the row.
            Value("room_id")
                .BindTo(to => to.RoomTemplateId)
                .WithAttributeType(AttributeDataType.Id);
            Value("article_id")
                .BindTo(to => to.ArticleId)
                .WithAttributeType(AttributeDataType.Id);
            // The only id marked returning and read-only, so the other two ids are written as
            // given.
            Value("quantity_id")
                .BindTo(to => to.QuantityId)
                .WithAttributeType(AttributeDataType.Id)
                .AsReturning()
                .AsReadOnly();
            // category_id is also used by the EquipmentListCategory relation below, so the raw id
            // and the related object come from the same column.
            Value("category_id")
                .BindTo(to => to.CategoryId);
            Value("quantity")
                .BindTo(to => to.Quantity)
                .NotNullable()
                .WithLabelConstant("LANG_QUANTITY");
            Value("comment")
                .BindTo(to => to.Comment)
                .WithLabelConstant("LANG_COMMENT");
            // Read-only source table name; IsSubOccurrence and TemplateOccurrenceFilters both
            // compare it to article_sub_article.
            Value("table_name")
                .BindTo(to => to.Source)
                .AsReadOnly();
            Value("occurrence_permission")
                .BindTo(o => o.UserPermission)
                .AsReadOnly();
            Value("sub_id")
                .BindTo(o => o.SubOrderId)
                .AsReadOnly();
            // Shares article_id with the ArticleId value above.
            BelongsTo<Article>("article_id")
                .BindTo(to => to.Article)
                .ForeignKeyType(AttributeDataType.Id);
            BelongsTo<EquipmentListType>("equipment_list_type_id")
                .BindTo(to => to.EquipmentListType);
            BelongsTo<EquipmentListCategory>("category_id")
                .BindTo(to => to.EquipmentListCategory);
            BelongsTo<OccurrenceOwner>("owner")
                .BindTo(to => to.Owner)
                .ForeignKeyType(AttributeStorageType.Text);
            BelongsTo<OccurrencePriority>("priority")
                .BindTo(to => to.Priority)
                .ForeignKeyType(AttributeStorageType.Text);
            BelongsTo<RoomTemplate>("room_id")
                .BindTo(to => to.RoomTemplate)
                .ForeignKeyType(AttributeDataType.Id);
        }

        public override IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload()
        {
            // Union keeps each base key once and adds SubOrderId, so the reload key covers the
            // same four parts as ObjectId.
            return base.GetKeyAttributesForReload().Union(new[] { GetProperty(o => o.SubOrderId) });
        }
    }
}
