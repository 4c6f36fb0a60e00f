/*
 * Maps EquipmentListType to the equipment_list_type table, with id as a serial key, name carrying
 * a label constant, and position and type as plain columns. Two computed select expressions fill
 * HasCategories and Responsibilities, and each one is built around the outer row's alias.
 */
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System.ComponentModel.DataAnnotations;

namespace Domain
{
  public class EquipmentListTypeMapper : DbItemMapper<EquipmentListType>
  {
    public EquipmentListTypeMapper()
      : base("equipment_list_type")
    {
      SerialId("id")
        .BindTo(x => x.Id);

      Value("name")
        .BindTo(x => x.Name)
        .WithLabelConstant("LANG_NAME");

      Value("position")
        .BindTo(x => x.Position);

      Value("type")
        .BindTo(x => x.Type);

      // True when at least one equipment_list_category row references this type; zero rows give
      // false.
      SelectAttribute("has_categories",
        alias => "((SELECT count(*) FROM equipment_list_category WHERE equipment_list_type_id = " + alias + ".id) > 0)")
        .BindTo(x => x.HasCategories);

      // Gathers the mapped responsibilities into one array, read as a system-stored array
      // attribute.
      SelectAttribute("responsibilities",
        alias => "array(select responsibility FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id=" + alias + ".id)")
        .WithAttributeType(new AttributeType(AttributeStorageType.System, AttributeDataType.Array))
        .BindTo(x => x.Responsibilities);
    }
  }
}
