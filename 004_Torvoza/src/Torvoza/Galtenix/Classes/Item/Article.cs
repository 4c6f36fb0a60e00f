/*
 * Wraps an article row held in DbItem attributes and exposes typed views of it, with each property
 * reading or writing one named attribute. The attribute names are literal strings, so they must
 * match the columns the row was loaded with.
 */
using System.Linq;
using AddIns;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Classes.Item
{
    using Language;
    using ORM;
    using IL = Language.Language;

    public class Article : DbItem, IIndexedItem
    {
        /// <summary>
        /// True only when the family file attribute holds a positive id; a null value, or an id of
        /// zero or less, counts as no file.
        /// </summary>
        public bool HasFamilyFile 
        {
            get
            {
                object fId = GetAttribute("revitfamilyfile").Value;

                return (fId != null && (int)fId > 0);
            }
        }

        public string MainLevelName
        {
            get
            {
                return GetAttribute("article_level_0").StrValue;
            }
        }

        public int FamilyFileId
        {
            get { return (int)GetAttribute("revitfamilyfile").Value; }
        }

        public int Permission
        {
            get { return (int)GetAttribute("article_permission").Value; }
        }

        public string Responsibility
        {
            get { return GetAttribute("responsibility").StrValue; }
            set { SetValue("responsibility", value); }
        }

        public int Id
        {
            // Returns -1 when article_id is null, instead of throwing.
            get { return (int?)GetAttribute("article_id").Value ?? -1; }
        }

        public string Number
        {
            get { return GetAttribute("article_func_no").StrValue; }
        }

        public string Name
        {
            get { return GetAttribute("name").StrValue; }
            set { SetValue("name", value); }
        }

        public DbItem Level
        {
            // Copies level_id from the given item; a null item throws here.
            set { LoadValue("level_id", (value.GetValue("level_id"))); }
        }

        public string BimId
        {
            get { return GetAttribute("bim_id").StrValue; }
        }

        /// <summary>
        /// Matching is by Id only, against the parent_children_ids array.
        /// </summary>
        public bool IsParentOrChildOf(Article other)
        {
            return ((int[])GetAttribute("parent_children_ids").Value).Any(id => id == other.Id);
        }

        /// <summary>
        /// Only a permission of exactly 1 makes the article editable.
        /// </summary>
        public override bool IsEditable
        {
            get { return Permission == 1; }
        }

        protected override string DbRelationName
        {
            get { return "article"; }
        }
    }
}
