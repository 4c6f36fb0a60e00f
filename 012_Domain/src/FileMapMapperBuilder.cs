/*
 * Base query builder for an entity's file links. It swaps the FROM part for a subquery that joins
 * the file map to the files, their classifications and the classification tree path, and it orders
 * rows by entity key, then classification, then file.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class FileMapMapperBuilder<TItem>
        : DbItemBuilder<TItem>
        where TItem : DbParametricItem, new()
    {
        protected FileMapMapperBuilder(IDbItemMapper<TItem> mapper, ISqlExecuter executer, string relationAlias,
            string fileRelation, string fileClassificationMapRelation, string fileMapRelation, string entityKeyStringId)
            : base(mapper, executer)
        {
            this.RelationAlias = relationAlias;
            // The left joins keep map rows that have no classification, and those rows get a NULL
            // full_path. A file placed in two classifications yields two rows.
            var subQueryFileMap = "(SELECT file.*, file_map." + entityKeyStringId + ", classification_map.classification_id" +
                                  ", tree.full_path" + " FROM " + fileMapRelation + " file_map LEFT JOIN " + fileRelation + " file ON "
                                  + "(file_map.fileid = file.fileid) LEFT JOIN " + fileClassificationMapRelation +
                                  " classification_map ON (file.fileid = classification_map.fileid) LEFT JOIN " +
                                  "file_classification_tree_path_helper tree ON (classification_map.classification_id = tree.id))";
            // The alias must match the relation name the paired mapper uses, because
            // alias-qualified columns such as document_name resolve against this subquery.
            FromPart = " FROM " + subQueryFileMap + " " + this.RelationAlias;
            // A null entity key becomes an empty id instead of a null entry.
            this.OrderByAttributeIds = new List<string> { entityKeyStringId ?? "", "classification_id", "fileid"};
        }
    }
}
