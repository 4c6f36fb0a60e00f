/*
 * A database item for a row of article_func_structure, forming a tree through parent ids.
 * Sublevels are loaded lazily with a filter on parent. Editing depends only on the current user's
 * equipment write rights.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Torvoza.Galtenix.ORM;

#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes.Item
{
    public class ArticleLevel : DbItem, ILevelItem
    {
        #region Attributes
        public int Id
        {
            // The unboxing cast throws if level_id has no value.
            get { return (int) GetAttribute("level_id").Value; }
        }

        public int ParentId
        {
            // A null parent maps to 0, which marks a top-level item.
            get { return (int) (GetAttribute("parent").Value ?? 0); }
        }

        public string Name
        {
            get { return GetAttribute("name").StrValue; }
        }

        public string Number
        {
            get { return GetAttribute("no").StrValue; }
        }

        /// <summary>
        /// Stays null until it is first read or set.
        /// </summary>
        private IList<ArticleLevel> subLevels;

        public IList<ArticleLevel> SubLevels
        {
            get
            {
                if (subLevels == null)
                {
                    var builder = new ArticleLevelBuilder();
                    // Loaded once, with the filter built by concatenating this level's id, as in
                    // "parent = 12". Later database changes are not seen until the setter replaces
                    // the cached list.
                    subLevels = builder.GetItems(builder.GetAllAttributeDefinitions(),
                        new DbFilter("parent = " + GetAttribute("level_id").Value));
                }
                return subLevels;
            }
            set { subLevels = value; }
        }
        #endregion

        /// <summary>
        ///     Returns if the item is editable
        /// </summary>
        public override bool IsEditable
        {
            get { return ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == AccessRights.Write; }
        }

        #region DbItem overrides

        protected override string DbRelationName
        {
            get { return "article_func_structure"; }
        }
        #endregion
    }
}
