/*
 * Declares how an Occurrence is read from and written to the database, covering plain columns,
 * columns computed by SQL subqueries, links to parent records, and collections. The constructor
 * sets all of it up once through the base class's fluent calls, and each Value, BelongsTo, HasMany
 * or SelectAttribute chain adds one mapping. Quantities other than quantity and existing quantity
 * are marked read-only. Two loader types are registered at the end, and a separate method builds a
 * component count column on request.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;
using Languages;
using static Infrastructure.Extensions.StringExtensions;

namespace Domain
{
    public class OccurrenceMapper : DbItemMapper<Occurrence>
    {
        /// <summary>
        /// Public so other code can name the occurrence name column without repeating the string;
        /// the Name mapping below uses it.
        /// </summary>
        public const string OccurrenceNamePropertyId = "occurrence_name";

        /// <summary>
        /// Two relation names are passed to the base: purchase_occurrence_view and occurrence.
        /// </summary>
        public OccurrenceMapper() : base("purchase_occurrence_view", "occurrence")
        {
            Value("occurrence_id")
                .WithPublicId("id")
                .BindTo(x => x.Id)
                .WithLabelConstant("LANG_ID")
                .SerialId();

           
            Value("quantity_id")
                .BindTo(x => x.QuantityId)
                .AsReadOnly()
                .AsReturning();
            

            Value("quantity")
                .BindTo(x => x.Quantity)
                .WithLabelConstant("LANG_QUANTITY")
                .NotNullable();

            Value("existing_quantity")
                .BindTo(x => x.ExistingQuantity)
                .WithLabelConstant("LANG_EXSITING_QUANTITY_LONG")
                .NotNullable();

            Value("net_quantity")
                .BindTo(x => x.NetQuantity)
                .WithLabelConstant("LANG_QUANTITY_NET")
                .AsReadOnly();

            Value("real_existing_quantity")
                .BindTo(x => x.RealExistingQuantity)
                .AsReadOnly();

            // Composite labels are joined from translated parts once, when the mapper is
            // constructed. For example, the tender quantity label is the quantity text, then " -
            // ", then the tender text.
            Value("tender_quantity")
                .BindTo(x => x.TenderQuantity)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_TENDER")}")
                .AsReadOnly();

            Value("tender_locked")
                .BindTo(x => x.IsTenderLocked)
                .AsReadOnly();

            Value("tender_quantity_option")
                .BindTo(x => x.TenderQuantityOption)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_TENDER")} - {Language.Get("LANG_OPTION")}")
                .AsReadOnly();

            Value("agreement_quantity")
                .BindTo(x => x.AgreementQuantity)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_AGREEMENT")}")
                .AsReadOnly();

            Value("agreement_quantity_option")
                .BindTo(x => x.AgreementQuantityOption)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_AGREEMENT")} - {Language.Get("LANG_OPTION")}")
                .AsReadOnly();

            Value("ordered_quantity")
                .BindTo(x => x.OrderQuantity)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_ORDER")}")
                .AsReadOnly();

            Value("addition_order_quantity")
                .BindTo(x => x.AdditionOrderQuantity)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_ADDTION_ORDER")}")
                .AsReadOnly();

            Value("order_count")
                .BindTo(x => x.OrderCount)
                .AsReadOnly();

            Value("individual_count")
                .BindTo(x => x.IndividualCount)
                .AsReadOnly();

            Value("consignation_count")
                .BindTo(x => x.ConsignationCount)
                .AsReadOnly();
            
            Value("received_quantity")
                .BindTo(x => x.ReceivedQuantity)
                .WithLabel($"{Language.Get("LANG_QUANTITY")} - {Language.Get("LANG_CONSIGNATION")}")
                .AsReadOnly();

            Value("comment")
                .BindTo(x => x.Comment)
                .WithLabelConstant("LANG_COMMENT");

            Value("classification_number")
                .BindTo(x => x.ClassificationNumber)
                .WithLabelConstant("LANG_NUMBER")
                .AsReadOnly()
                .AsReturning();

            Value("run_no")
                .BindTo(x => x.RunNo)
                .WithLabelConstant("LANG_SERIAL_NUMBER");

            Value(OccurrenceNamePropertyId)
                .BindTo(x => x.Name)
                .WithLabelConstant("LANG_NAME");

            Value("to_tender")
                .BindTo(x => x.ToTender)
                .WithLabelConstant("LANG_IN_TENDER")
                .NotNullable()
                .AsReadOnly();

            Value("source")
                .BindTo(x => x.Source)
                .AsReadOnly()
                .AsReturning();

            Value("category_id")
                .BindTo(x => x.CategoryId);

            Value("parent_occurrence_id")
                .BindTo(x => x.ParentOccurrenceId)
                .AsReadOnly();

            Value("equipment_list_type_id")
                .BindTo(x => x.EquipmentListTypeId);

            Value("project_id")
                .BindTo(x => x.ProjectId);

            Value("room_id")
                .BindTo(x => x.RoomId)
                .WithLabelConstant("LANG_ROOM_ID");

            Value("article_id")
                .BindTo(x => x.ArticleId)
                .WithLabelConstant("LANG_ARTICLE_ID");

            Value("product_id")
                .BindTo(x => x.ProductId)
                .WithLabelConstant("LANG_PRODUCT_ID");

            Value("occurrence_permission")
                .BindTo(o => o.UserPermission)
                .AsReadOnly();

            BelongsTo<Article>("article_id")
                .BindAlwaysTo(x => x.Article);

            BelongsTo<EquipmentListType>("equipment_list_type_id")
                .BindTo(x => x.EquipmentListType);

            BelongsTo<EquipmentListCategory>("category_id")
                .BindTo(x => x.EquipmentListCategory);

            // Owner and priority keys are texts.
            BelongsTo<OccurrenceOwner>("owner")
                .BindTo(x => x.Owner)
                .ForeignKeyType(AttributeStorageType.Text);

            BelongsTo<OccurrencePriority>("priority")
                .BindTo(x => x.Priority)
                .ForeignKeyType(AttributeStorageType.Text);

            BelongsTo<Occurrence>("parent_occurrence_id")
                .BindTo(x => x.ParentOccurrence);

            BelongsTo<Room>("room_id")
                .BindTo(x => x.Room);

            // The room equipment type is matched on two columns at once: the occurrence's room_id
            // and equipment_list_type_id must both equal the same pair on the RoomEquipmentType
            // side.
            BelongsTo<RoomEquipmentType>(new List<string>(){ "room_id", "equipment_list_type_id" },  new List<string>(){ "room_id", "equipment_list_type_id" })
                .BindAlwaysTo(x => x.RoomEquipmentType);

            BelongsTo<SubArticleCategory>("article_sub_category_id")
                .BindTo(x => x.SubArticleCategory);

            BelongsTo<Product>("product_id")
                .BindTo(x => x.Product);

            // The agreement id is bound to AgreementId as a plain value, and it is also the key of
            // the Agreement link that follows.
            Value("agreement_id")
                .BindTo(x => x.AgreementId);
            
            BelongsTo<Agreement>("agreement_id")
                .BindTo(x => x.Agreement);

            BelongsTo<Order>("order_id")
                .BindTo(x => x.Order);

            BelongsTo<Tender>("tender_id")
                .BindTo(x => x.Tender);

            // The responsibility key is declared with a string data type, while owner and priority
            // use text storage.
            BelongsTo<Responsibility>("responsibility")
                .ForeignKeyType(new AttributeType(AttributeDataType.String))
                .BindTo(x => x.Responsibility);

            // Systems the occurrence belongs to are found through system_occurrence_map. Its
            // occurrence_id column points at this occurrence and its system_id column points at
            // each system.
            HasMany<System>(o => o.MemberOfSystems)
                .Through("system_occurrence_map")
                .ParentKey("occurrence_id")
                .ChildKey("system_id");

            // Systems rooted at this occurrence are the ones whose base_occurrence_id holds its
            // id; root_in_system_count below counts the same rows.
            HasMany(o => o.RootInSystems, "base_occurrence_id");

            // Sub-occurrences come through occurrence_subs, where parent holds this occurrence and
            // id holds the sub-occurrence.
            HasMany<Occurrence>(o => o.SubOccurrences)
                .Through("occurrence_subs")
                .ParentKey("parent")
                .ChildKey("id");

            // Each computed column receives the outer query's table alias and splices it into the
            // SQL. With alias o, this gives a subquery on primary_system where m.occurrence_id =
            // o.occurrence_id, and the value is NULL when no row matches.
            SelectAttribute("primary_system_id", alias => "(SELECT m.system_id FROM primary_system m WHERE m.occurrence_id = " + alias + ".occurrence_id)")
                .BindTo(o => o.PrimarySystemId);

            SelectAttribute("root_in_system_count", alias => "(SELECT count(*) from system s WHERE s.base_occurrence_id = " + alias + ".occurrence_id)")
                .BindTo(x => x.RootInSystemsCount);

            // An occurrence counts as a sub-occurrence when its source column is 's'; any other
            // value, NULL included, gives false.
            SelectAttribute("is_sub_occurrence", alias => "(CASE WHEN " + alias + ".source = 's' THEN TRUE ELSE FALSE END)")
                .WithLabelConstant("LANG_IS_SUB_ARTICLE")
                .WithAttributeType(AttributeDataType.Boolean)
                .WithGroupLabelConstant("LANG_GENERAL_MARKS");

            // For sub-occurrences, the parent's article function number is looked up through the
            // parent occurrence and its article. The LEFT JOIN yields NULL when the parent has no
            // article, and occurrences that are not subs get an empty string.
            SelectAttribute("parent_occurrence_article_number", alias => "(CASE WHEN " + alias + ".source = 's' THEN (SELECT poa.article_func_no FROM occurrence po LEFT JOIN article poa ON (po.article_id = poa.article_id) WHERE po.occurrence_id = " + alias + ".parent_occurrence_id) ELSE '' END)")
                .WithLabelConstant("LANG_PARENT_ARTICLE_NUMBER")
                .WithAttributeType(AttributeDataType.String)
                .WithGroupLabelConstant("LANG_GENERAL_MARKS");

            // string.Format below replaces {0} with the outer alias. The result is true when the
            // article has at least one classification whose type is a type classification and a
            // system classification, and is not a status.
            string itemIsSystemClassifiedQuery = @" (SELECT CASE WHEN Count(*) > 0 THEN true ELSE false END
FROM   article_classification c 
JOIN   classification_type t 
ON     (c.classification_type_id=t.id) 
WHERE  c.article_id={0}.article_id 
AND    is_type_classification IS true 
AND    is_system_classification IS true
AND    is_status IS false)";

            SelectAttribute("item_is_system_classified", alias => string.Format(itemIsSystemClassifiedQuery, alias))
                .BindTo(x => x.IsTypeSystemClassified)
                .AsReturning();

            // The occurrence id is exposed a second time, typed as text and carrying an
            // untranslated label.
            SelectAttribute("unique_quantity_id", alias => alias + ".occurrence_id")
                .WithLabel("ID (text)".NonTranslated())
                .BindTo(o => o.UniqueId)
                .WithAttributeType(AttributeDataType.Text)
                .AsReturning();

            AddCustomAttributeHandler<OccurrenceDynamicGuiAttributesItemLoader>();
            AddCustomAttributeHandler<OccurrenceSubItemAsPropertyLoader>();
        }

        /// <summary>
        /// Builds the column on demand instead of registering it in the constructor. It counts the
        /// system_occurrence_map rows of every system rooted at this occurrence, so an occurrence
        /// that is the base of two systems with three and two members gives 5. The count is
        /// declared with a text type and an empty label.
        /// </summary>
        public DbContextSelectAttributeDefinition GetComponentCountAttributeDefinition()
        {
            return new DbContextSelectAttributeDefinition(Language.Empty, RelationName, alias => " (SELECT count(*) FROM system s JOIN system_occurrence_map m ON (s.id = m.system_id) WHERE s.base_occurrence_id = " + alias + ".occurrence_id)", "component_count", new AttributeType(AttributeDataType.Text));
        }


    }
}
