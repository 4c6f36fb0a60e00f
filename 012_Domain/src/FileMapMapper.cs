/*
 * Base mapper for the file relation queries. It adds two computed text columns to the paths group:
 * a file's classification path, and that path joined with the file's document name. full_path is
 * not qualified by the alias, so it comes from the subquery that the builders place in the FROM
 * part.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Languages;

namespace Domain
{
    public class FileMapMapper<TItem> : DbItemMapper<TItem>
        where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// The localized name used as the path for unclassified files. It is read once, when the
        /// mapper is constructed.
        /// </summary>
        private readonly FormattableString uncategorizedFolderName;

        protected FileMapMapper(string relationName)
            : base(relationName)
        {
            uncategorizedFolderName = Language.Get("LANG_UNCATEGORIZED");
            // In C# this is two backslashes, which PostgreSQL reads as one backslash inside an
            // E'...' literal.
            var separatorChar = "\\\\";

            // Rewrites each '->' in full_path. When full_path is NULL, coalesce falls back to the
            // uncategorized name, with single quotes doubled so that a'b is written as 'a''b'.
            this.SelectAttribute("category_path",
                    (alias => "coalesce(regexp_replace(full_path, '(->)', E'" + separatorChar + "', 'gm'), '" + uncategorizedFolderName.Format?.Replace("'", "''") + "')")
                ).WithAttributeType(AttributeDataType.Text)
                .WithLabel(Language.Get("LANG_FILE_CLASSIFICATION_PATH"))
                .WithGroupLabel(Language.Get("LANG_PATHS"));

            // Builds the same path, then a backslash, then the alias-qualified document_name. For
            // example, an unclassified plan.pdf yields the uncategorized name, a backslash and
            // plan.pdf.
            this.SelectAttribute("file_path",
                    (alias => "(" + "coalesce(regexp_replace(full_path, '(->)', E'" + separatorChar + "', 'gm'), '" + uncategorizedFolderName.Format?.Replace("'", "''") 
                                   + "') || E'" + separatorChar + "' || " + alias + ".document_name)")
                ).WithAttributeType(AttributeDataType.Text)
                .WithLabel(Language.Get("LANG_FILE_PATH"))
                .WithGroupLabel(Language.Get("LANG_PATHS"));
        }
    }
}
