/*
 * Models a node of the tender structure tree stored in article_tender_structure, with a code,
 * name, parent id, type and demands. The mapper adds two computed columns from database functions.
 * The node can build an article filter covering itself and the child ids a helper table lists
 * under it, and the mapper can build a selectable count of direct child groups.
 */
using System.Diagnostics;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using System;
using System.Linq.Expressions;

namespace Domain
{
    [DebuggerDisplay("Id: {Id} Code: {Code} - Name: {Name}, ParentId {ParentId}")]
    public class TenderGroup : DbParametricItem
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public int Id { get; set; }

        public int? ParentId { get; set; }

        public string Type { get; set; }

        public string TenderDemands { get; set; }

        public string CodeAndName { get; set; }

        /// <summary>
        /// Matches articles whose tender_id is this group's Id or any child_id listed for it in the
        /// helper table. Id is passed as the bound :parent parameter rather than spliced into the
        /// SQL.
        /// </summary>
        public DbFilter ArticlesFilter {
            get {
                string query = "article.tender_id IN (SELECT child_id FROM article_tender_structure_tree_helper WHERE parent_id=:parent) OR article.tender_id=:parent";
                ParamDictionary ph = new ParamDictionary().Add("parent", Id);
                return new DbFilter(query, ph);
            }
        }
    }

    public class TenderGroupMapper : DbItemMapper<TenderGroup>
    {
        public TenderGroupMapper() : base("article_tender_structure")
        {
            // The key column is level_id, which the computed columns and the child count below
            // refer to.
            SerialId("level_id").BindTo(x => x.Id);
            Value("no").WithLabelConstant("LANG_CODE").BindTo(x => x.Code);
            Value("name").WithLabelConstant("LANG_NAME").BindTo(x => x.Name);
            Value("parent").BindTo(x => x.ParentId);
            Value("type").BindTo(x => x.Type);
            Value("tender_demands").WithLabelConstant("LANG_TENDER_GROUP_DEMANDS").BindTo(x => x.TenderDemands);

            // CodeAndName is not a stored column: tendergroup_name computes it from each row's
            // level_id, where alias is the table alias used in the query.
            SelectAttribute("tender_group", (alias) => $"tendergroup_name({alias}.level_id)").WithLabelConstant("LANG_FULL_NUMBER_AND_NAME").BindTo(x => x.CodeAndName);
            // tender_no has no BindTo, so it is only a selectable text attribute.
            SelectAttribute("tender_no", (alias) => $"tendergroup_no({alias}.level_id)").WithLabelConstant("LANG_FULL_NAME").WithAttributeType(AttributeDataType.Text);
        }

        public DbContextSelectAttributeDefinition GetChildTenderGroupCount()
        {
            // Counts only direct children whose parent equals this row's level_id; for example, a
            // group with two children, one of which has a child of its own, gives 2.
            return new DbContextSelectAttributeDefinition(Language.Empty, RelationName, (alias) =>
            {
                return "(SELECT count(*) FROM article_tender_structure child WHERE child.parent = " + alias + ".level_id)";
            }, "children_groups_count", new AttributeType(AttributeDataType.Integer));
        }
    }

	public class TenderGroupPropertyMapper : ItemPropertyMapper<TenderGroup>
	{
		public TenderGroupPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory) : base (mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
		}
	}
}
