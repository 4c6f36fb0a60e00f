/*
 * Maps file classifications onto file_classification and builds count attributes for how many file
 * links sit in a classification or any of its descendants. Each owner kind, such as systems,
 * rooms, projects, articles or products, has its own classification map table. The overloads that
 * take an owner narrow the rows to files linked to that one owner. All counts share one SQL
 * template that takes the map source and the row alias.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class FileClassificationMapper : DbItemMapper<FileClassification>
	{
		private static readonly string TableName = "file_classification";

		public FileClassificationMapper() : base(TableName)
		{
			SerialId("id")
				.BindTo(x => x.Id);

			Value("parent_id")
				.BindTo(x => x.ParentId);

			Value("name")
				.BindTo(x => x.Name)
				.WithLabelConstant("LANG_NAME");


			Value("position")
				.BindTo(x => x.Position);

			// The full path is read by id from a helper relation rather than built in code.
			SelectAttribute("full_path", a => $"(SELECT full_path FROM file_classification_tree_path_helper WHERE id = {a}.id)")
				.BindTo(fc => fc.FullPath)
				.WithLabelConstant("LANG_FULL_NAME")
				.AsReturning();
		}

		public static DbSelectAttributeDefinition GetSystemFileCountAttribute()
		{
			return GetCountSelectAttribute("system_files_count", "(SELECT * FROM system_file_classification_map)");
		}

		/// <summary>
		/// Keeps the unfiltered variant's id, system_files_count, but counts only map rows whose
		/// file is linked to this system. The system id is written straight into the SQL text.
		/// </summary>
		public static DbSelectAttributeDefinition GetSystemFileCountAttribute(System system)
		{
			return GetCountSelectAttribute("system_files_count",
				$"(SELECT cm.* FROM system_file_classification_map cm LEFT JOIN system_file_map m ON (cm.fileid = m.fileid) WHERE m.system_id = {system.Id})");
		}

		public static DbSelectAttributeDefinition GetRoomFileCountAttribute()
		{
			return GetCountSelectAttribute("room_files_count", "(SELECT * FROM room_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetRoomTemplateFileCountAttribute()
		{
			return GetCountSelectAttribute("standard_room_files_count", "(SELECT * FROM standard_room_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetRoomLevelFileCountAttribute()
		{
			return GetCountSelectAttribute("room_function_structure_files_count", "(SELECT * FROM room_function_structure_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetProjectFileCountAttribute()
		{
			return GetCountSelectAttribute("project_files_count", "(SELECT * FROM project_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetArticleFileCountAttribute()
		{
			return GetCountSelectAttribute("article_files_count", "(SELECT * FROM article_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetOccurrenceFileCountAttribute()
		{
			return GetCountSelectAttribute("occurrence_files_count", "(SELECT * FROM occurrence_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetProductFileCountAttribute()
		{
			return GetCountSelectAttribute("product_files_count", "(SELECT * FROM offered_article_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetProductFileCountAttribute(Product product)
		{
			return GetCountSelectAttribute("product_files_count", $"(SELECT cm.* FROM offered_article_file_classification_map cm LEFT JOIN offered_article_file_map m ON (cm.fileid = m.fileid) WHERE m.offered_article_id = {product.Id})");
		}

		public static DbSelectAttributeDefinition GetResponsibilityFileCountAttribute()
		{
			return GetCountSelectAttribute("article_responsibility_files_count", "(SELECT * FROM article_responsibility_file_classification_map)");
		}

		public static DbSelectAttributeDefinition GetResponsibilityFileCountAttribute(Responsibility responsibility)
		{
			// Single quotes in the code are doubled so it stays inside the SQL string literal.
			// Only files whose responsibility equals this code are counted.
			return GetCountSelectAttribute("article_responsibility_files_count", $"(SELECT cm.* FROM article_responsibility_file_classification_map cm LEFT JOIN article_responsibility_file f ON (cm.fileid = f.fileid) WHERE f.responsibility = '{responsibility.Code?.Replace("'", "''")}')");
		}

		public static DbSelectAttributeDefinition GetFileCountAttribute()
		{
			// Passes the table name itself rather than a parenthesised subquery; both forms fit
			// the FROM slot of the template.
			return GetCountSelectAttribute("files_count", "file_classification_map");
		}

		private static DbSelectAttributeDefinition GetCountSelectAttribute(string stringId, string queryPart)
		{
			// The recursive part starts from every classification and follows child links, carrying
			// the ancestor down, so each (id, ancestor) pair of the whole tree appears; filtering on
			// parent_id = alias.id then keeps every descendant. Example: tree 1 > 2 > 3 counts
			// classifications 1, 2 and 3 for node 1.
			var recursiveTableDefinition = "(SELECT COUNT(*) FROM {0} fcm WHERE classification_id IN (SELECT id from (WITH RECURSIVE classification(id, parent_id) AS (SELECT fc2.id, fc2.parent_id FROM file_classification fc2 ";
			// The recursive table pairs each id only with its ancestors, never with itself. The OR
			// term therefore adds links on the node itself, so a leaf with two file links counts
			// 2.
			recursiveTableDefinition += "UNION ALL select fc.id, c.parent_id FROM file_classification fc, classification c WHERE fc.parent_id = c.id) SELECT id, parent_id from classification) rce_table where parent_id = {1}.id) OR classification_id = {1}.id)";
			// string.Format puts the map source into {0} and the row alias into both {1} slots.
			// Any literal braces added to the template would have to be doubled.
			return new DbContextSelectAttributeDefinitionBuilder<FileClassification>(stringId, alias => string.Format(recursiveTableDefinition, queryPart, alias), TableName)
				.WithAttributeType(AttributeDataType.Number)
				.Build();
		}
	}
}
