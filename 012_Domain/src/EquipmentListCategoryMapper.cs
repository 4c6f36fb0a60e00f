/*
 * Maps EquipmentListCategory to the equipment_list_category table with a serial id, a required
 * name and position, an optional article level and a list-type link.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class EquipmentListCategoryMapper : DbItemMapper<EquipmentListCategory>
    {
        public EquipmentListCategoryMapper()
            : base("equipment_list_category")
        {
            SerialId("id")
                .BindTo(x => x.Id);

            Value("name")
                .BindTo(x => x.Name)
                .WithLabelConstant("LANG_NAME")
                .NotNullable();

            Value("position")
                .BindTo(x => x.Position)
                .NotNullable();

            // The equipment_list_type_id column is bound twice: once to the raw
            // EquipmentListTypeId and once, below, as the related EquipmentListType object, so
            // both stay filled from one column.
            Value("equipment_list_type_id")
                .BindTo(x => x.EquipmentListTypeId);

            BelongsTo<EquipmentListType>("equipment_list_type_id")
                .BindAlwaysTo(x => x.EquipmentListType);

            Value("article_level_id")
                .BindTo(x => x.ArticleLevelId);
        }
    }
}
