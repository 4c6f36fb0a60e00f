/*
 * Declares how Article objects map to columns of the relation passed to the base as "article". The
 * constructor chains builder calls that pair each column with a property and set its public id,
 * label, group, type and flags. Foreign keys become BelongsTo links, specification rows a HasMany
 * link, and one computed column is built from SQL. The getter methods build further computed
 * attributes as SQL fragments around the caller's row alias. Two of them are cached in fields
 * after their first call; the others return a new definition on every call.
 */
using System;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using static Infrastructure.ORM.ItemPropertyMapperHierarchyPropertyExtensions;

namespace Domain{
    public class ArticleMapper : DbItemMapper<Article>{

        /// <summary>
        /// Id of the computed select attribute registered at the end of the constructor.
        /// </summary>
        public const string BimKey = "bim_key";

        public const string ArticleLevelParentIds = "level_id_or_parents";

        /// <summary>
        /// Holds the result of GetParentAndChildIdsAttributeDefinition; stays null until that
        /// method first runs.
        /// </summary>
        private DbContextSelectAttributeDefinition parentAndChildIds;

        /// <summary>
        /// Holds the result of GetArticleLevelParentIdsAttributeDefinition; stays null until that
        /// method first runs.
        /// </summary>
        private DbAttributeDefinition parentLevelsAttributeDefinition;

    /// <summary>
    /// Constructor
    /// </summary>
    public ArticleMapper() : base("article"){

            // The serial key column article_id is exposed publicly as "id".
            SerialId("article_id").WithPublicId("id").BindTo<int>(x => x.Id).WithLabelConstant("LANG_ARTICLE_ID").WithGroupLabelConstant("LANG_GENERAL_MARKS");
            Value("article_func_no").BindTo<string>(x => x.Number).WithPublicId("number").WithLabelConstant("LANG_ARTICLE_NO").WithGroupLabelConstant("LANG_GENERAL_MARKS").AsReturning().AsReadOnly();
            Value("article_permission").BindTo<PermissionLevel>(x => x.UserPermission).AsReturning().AsReadOnly();

            Value("no").BindTo<string>(x => x.NumberNo).WithPublicId("serial_no").WithVisibility(AttributeTypeVisibility.GuiAndDb);

            Value("name").BindTo<string>(x => x.Name).WithLabelConstant("LANG_NAME").WithGroupLabelConstant("LANG_GENERAL_MARKS").WithVisibility(AttributeTypeVisibility.GuiAndDb);
            Value("bim_id").BindTo<string>(x => x.BimId).WithLabelConstant("LANG_BIM_ID").WithGroupLabelConstant("LANG_GENERAL_MARKS").WithVisibility(AttributeTypeVisibility.GuiAndDb);
            // Price cannot be null and is stored as a double-typed attribute limited to 14 digits,
            // 2 of them after the decimal point.
            Value("price").BindTo<decimal>(x => x.Price).WithLabelConstant("LANG_BUDGET_PRICE").WithGroupLabelConstant("LANG_GENERAL_MARKS").NotNullable().WithAttributeType(AttributeDataType.Double).SetNumberOfDigits(14).SetDecimalPrecision(2);
            // The attribute type repeats the Returning storage alongside the AsReturning flag and
            // stores the value as a date.
            Value("price_date").BindTo<DateTime?>(x => x.PriceDate).WithLabelConstant("LANG_PRICE_DATE").WithGroupLabelConstant("LANG_GENERAL_MARKS").AsReturning().AsReadOnly().WithAttributeType(new AttributeType(AttributeStorageType.Returning, AttributeDataType.Date));
            Value("price_comment").BindTo<string>(x => x.PriceComment).WithLabelConstant("LANG_PRICE_COMMENT").WithGroupLabelConstant("LANG_GENERAL_MARKS");
            Value("price_reference").BindTo<string>(x => x.PriceReference).WithLabelConstant("LANG_REFERENCE").WithGroupLabelConstant("LANG_GENERAL_MARKS");
            Value("bip").BindTo<bool>(x => x.Ase).WithLabelConstant("LANG_BIP").WithGroupLabelConstant("LANG_GENERAL_MARKS");
            Value("to_be_drawn").WithLabelConstant("LANG_TO_BE_DRAWN").BindTo<bool>(x => x.ToBeModeled).WithGroupLabelConstant("LANG_GENERAL_MARKS");//Tegnes

                        Value("spesification_note").WithPublicId("note").BindTo<string>(x => x.Note).WithLabelConstant("LANG_NOTE").WithGroupLabelConstant("LANG_GENERAL_MARKS");

            Value("run_no").BindTo<string>(x => x.RunNo).WithLabelConstant("LANG_SERIAL_NUMBER").WithGroupLabelConstant("LANG_CLASSIFICATION").SetVolatile();
            Value("classification_number").WithLabelConstant("LANG_NUMBER").BindTo<string>(x => x.ClassificationNumber).AsReadOnly().AsReturning().WithGroupLabelConstant("LANG_CLASSIFICATION").SetVolatile();

                    // These three keys are typed as strings, while nkkn_group keeps the default
                    // foreign key type.
                    BelongsTo<Responsibility>("responsibility").ForeignKeyType(new AttributeType(AttributeDataType.String)).BindTo(x => x.Responsibility);
                    BelongsTo<BudgetGroup>("budget_group").ForeignKeyType(new AttributeType(AttributeDataType.String)).BindTo(x => x.BudgetGroup);
                    BelongsTo<GaltenixUser>("created_by").ForeignKeyType(new AttributeType(AttributeDataType.String)).BindTo(x => x.User).AsReadOnly();
                    BelongsTo<NkknGroup>("nkkn_group").BindTo(x => x.NkknGroup);

            //Hierarki
                    Value("parent_id").BindTo<int>(x => x.ParentId);
                    // parent_id is mapped twice, as the plain int ParentId and as the Parent link,
                    // so both the raw id and the related Article are bound.
                    BelongsTo<Article>("parent_id").BindTo<Article>(x => x.Parent);

                    BelongsTo<TenderGroup>("tender_id").BindTo(x => x.TenderGroup);
                    Value("level_id").BindTo<int>(x => x.ArticleLevelId);
                    // level_id follows the same pattern as parent_id, binding both ArticleLevelId
                    // and the Level object.
                    BelongsTo<ArticleLevel>("level_id").BindTo(x => x.Level);

            // Specification rows are found through their article_id column.
            HasMany<ArticleData>(x => x.Specification, "article_id");

             // The SQL is built from the query's alias so it fits any table alias. It yields
             // bim_id when present, else article_func_no; for example, a null bim_id and number
             // "A-12" give "A-12".
             SelectAttribute(BimKey, alias => "COALESCE(" + alias + ".bim_id, " + alias + ".article_func_no)").WithLabelConstant("LANG_BIM_ID_OR_ITEM_NO").WithDescriptionConstant("LANG_BIM_ID_OR_ITEM_NO_TOOLTIP").WithAttributeType(AttributeDataType.String).AsReturning();
             // The two custom handlers are registered after every column and link is declared.
             AddCustomAttributeHandler<ArticleDynamicGuiAttributesItemLoader>();
             AddCustomAttributeHandler<ArticleSubItemAsPropertyLoader>();
    }

    public DbAttributeDefinition GetArticleLevelParentIdsAttributeDefinition() {
            // Built once and cached, so the label comes from Language.Get on the first call only.
            // The hierarchy follows Level, matching a level's Id against another level's ParentId.
            return parentLevelsAttributeDefinition ?? (parentLevelsAttributeDefinition = this.GetHierarchyAttributeForParents(
                Language.Get("LANG_TYPE_GROUP"),
                a => a.Level,
                level => level.Id,
                level => level.ParentId));
        }

        public DbContextSelectAttributeDefinition GetChildrenCountAttributeDefinition() {
            // A new definition is built on every call. The subquery counts article rows whose
            // parent_id equals this row's article_id, giving 0 when there are no children.
            return new DbContextSelectAttributeDefinition(Language.Empty, RelationName, alias => "(SELECT count(*) FROM article child WHERE (child.parent_id = " + alias + ".article_id))", "child_count", new AttributeType(AttributeDataType.Integer));
        }

        public DbContextSelectAttributeDefinition GetParentAndChildIdsAttributeDefinition() {
            // Collects the parents and children of this row from article_children into one integer
            // array. UNION ALL keeps repeated ids, and an article with no links gets an empty
            // array.
            return parentAndChildIds ?? (parentAndChildIds = new DbContextSelectAttributeDefinition(Language.Empty,
                RelationName,
                alias => "array(SELECT parent_id FROM article_children WHERE child_id=" + alias + ".article_id UNION ALL SELECT child_id FROM article_children WHERE parent_id=" + alias + ".article_id)",
                "parent_children_ids",
                new AttributeType(AttributeStorageType.Volatile, AttributeDataType.IntegerArray)));
        }

        public DbContextSelectAttributeDefinition GetRevitFamilyFileIdAttributeDefinition() {
            // Returns the id of one linked file whose document type is rfa or rvt, or null when
            // none exists. With several matches and no ORDER BY, which id comes back is not fixed.
            return NewSelectAttribute("revitfamilyfileid", alias => "(SELECT fileid FROM article_file JOIN article_file_map USING (fileid) WHERE article_id=" + alias + ".article_id AND document_type IN('rfa', 'rvt') LIMIT 1)")
                    .WithAttributeType(AttributeDataType.Integer)
                    .WithGroupLabelConstant("LANG_REVIT")
                    .Build();
        }
        public DbContextSelectAttributeDefinition GetHasRevitFamilyFileAttributeDefinition()
        {
            // Uses the same file condition as the method above but returns only whether any such
            // file exists.
            return NewSelectAttribute("hasrevitfamilyfileid", alias => "(EXISTS(SELECT fileid FROM article_file JOIN article_file_map USING (fileid) WHERE article_id=" + alias + ".article_id AND document_type IN('rfa', 'rvt')))")
                    .WithAttributeType(AttributeDataType.Boolean)
                    .WithLabelConstant("LANG_REVIT_HAS_FAMILY_FILE")
                    .WithGroupLabelConstant("LANG_REVIT")
                    .Build();
        }
    }
}
