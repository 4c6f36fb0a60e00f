/*
 * Builds the responsibility file query without a separate map table. It selects the files straight
 * from article_responsibility_file, so the responsibility key must come from file.*. It then joins
 * the classifications and tree path the same way FileMapMapperBuilder does.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class ResponsibilityFileMapMapperBuilder : DbItemBuilder<ResponsibilityFileMap>
    {
        public ResponsibilityFileMapMapperBuilder(IDbItemMapper<ResponsibilityFileMap> mapper, ISqlExecuter executer) : base(mapper, executer)
        {
            this.RelationAlias = "responsibility_file_relations";
            string subQueryResponsibilityFile =
                "(SELECT file.*, classification_map.classification_id, tree.full_path" 
                + " FROM article_responsibility_file file LEFT JOIN article_responsibility_file_classification_map" 
                + " classification_map ON (file.fileid = classification_map.fileid) "
                + "LEFT JOIN file_classification_tree_path_helper tree ON (classification_map.classification_id = tree.id))";

            // The alias equals ResponsibilityFileMapMapper's relation name. Unclassified files
            // keep NULL classification_id and full_path.
            FromPart = " FROM " + subQueryResponsibilityFile + " " + this.RelationAlias;
            // Orders rows by responsibility, then classification, then file.
            OrderByAttributeIds = new List<string> { "responsibility", "classification_id", "fileid" };
        }
    }
}
