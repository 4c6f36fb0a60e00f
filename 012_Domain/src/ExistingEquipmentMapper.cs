/*
 * Maps the equipment class to the article_existing_equipment table, with all bindings declared in
 * the constructor. Scalar properties are bound to columns, and most carry a label constant for
 * display. The article, room, status and creator are bound as foreign-key relations, and creation
 * data is handled as read-only columns.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

using Equipment = Domain.ExistingEquipment;
using Infrastructure;

namespace Domain
{
    /// <summary>
    /// A mapper for the <see cref="Equipment"/> class.
    /// </summary>
    public class ExistingEquipmentMapper : DbItemMapper<Equipment>
    {

        /// <summary>
        /// Creates a new instance of the <see cref="ExistingEquipmentMapper"/> class. 
        /// </summary>
        public ExistingEquipmentMapper() : base("article_existing_equipment")
        {
            // Id is the serial key column; QuantityId and ProjectId below have no label constant.
            SerialId("id").BindTo(x => x.Id).WithLabelConstant("LANG_ID");
            Value("quantity_id").BindTo(x => x.QuantityId);
            Value("project_id").BindTo(x => x.ProjectId);
            Value("article_name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
            Value("article_code").BindTo(x => x.Code).WithLabelConstant("LANG_CODE");
            Value("article_model").BindTo(x => x.Model).WithLabelConstant("LANG_MODEL");
            Value("registration_no").BindTo(x => x.RegistrationNumber).WithLabelConstant("LANG_REG_NO");
            Value("different_spec_comment").BindTo(x => x.DifferentSpecificationStatus).WithLabelConstant("LANG_DIFFERENT_SPEC");
            Value("comment").BindTo(x => x.Comment).WithLabelConstant("LANG_COMMENT");

            Value("current_room").BindTo(x => x.CurrentRoom).WithLabelConstant("LANG_CURRENT_ROOMNAME");
            Value("current_building").BindTo(x => x.CurrentBuilding).WithLabelConstant("LANG_BUILDING");
            Value("current_level_1").BindTo(x => x.CurrentRoomLevel1).WithLabelConstant("LANG_DEPARTMENT_LEVEL1");
            Value("current_level_2").BindTo(x => x.CurrentRoomLevel2).WithLabelConstant("LANG_SECTION_LEVEL2");

            Value("barcode").BindTo(x => x.Barcode).WithLabelConstant("LANG_BARCODE");
            Value("price").BindTo(x => x.Price).WithLabelConstant("LANG_PRICE");
            Value("transfer_cost").BindTo(x => x.TransferCost).WithLabelConstant("LANG_TRANSFER_COST");
            Value("upgrade_cost").BindTo(x => x.UpgradeCost).WithLabelConstant("LANG_UPGRADE_COST");
            Value("value").BindTo(x => x.Value).WithLabelConstant("LANG_VALUE");
            // PurchaseDate is nullable and gets an explicit attribute type, setting both the
            // storage type and the data type to Date.
            Value("purcase_date").BindTo(x => x.PurchaseDate).WithLabelConstant("LANG_PURCHASE_DATE").WithAttributeType(new AttributeType(AttributeStorageType.Date, AttributeDataType.Date));

            Value("supplier").BindTo(x => x.Supplier).WithLabelConstant("LANG_SUPPLIER");
            Value("manufacture").BindTo(x => x.Manufacturer).WithLabelConstant("LANG_MANUFACTURE");
            
            // Created is read-only and returning, so its value is read back from the table after a
            // write rather than supplied by the object; it is shown under the history group label.
            Value("created").AsReadOnly().AsReturning().WithAttributeType(AttributeDataType.Timestamp).WithLabelConstant("LANG_CREATED").WithGroupLabelConstant("LANG_HISTORY").BindTo(x => x.Created);
            // The creator relation is read-only like Created and declares its foreign key as an
            // integer attribute type.
            BelongsTo<GaltenixUser>("created_by").AsReadOnly().ForeignKeyType(new AttributeType(AttributeDataType.Integer)).BindTo(x => x.CreatedBy);

            // Status is the only relation bound with BindAlwaysTo rather than BindTo, and its
            // foreign key is declared with integer storage.
            BelongsTo<ExistingEquipmentStatus>("status").ForeignKeyType(AttributeStorageType.Integer).BindAlwaysTo(x => x.Status);
            // This article column is what the filters in ExistingEquipmentFilters compare against,
            // either directly or through a subquery.
            BelongsTo<Article>("article_id").BindTo(x => x.Article);
            BelongsTo<Room>("room_id").BindTo(x => x.Room);
        }
    }
}
