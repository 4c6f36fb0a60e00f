/*
 * Describes to the ORM layer how article levels are stored. The builder binds ArticleLevel items
 * to the article_func_structure table, keyed by level_id, in the current project. The base class
 * calls BuildAttributes to get the stored columns and two values computed in SQL when items are
 * loaded.
 */
namespace Torvoza.Galtenix.Classes
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System.Collections.Generic;

    using Infrastructure;
    using Infrastructure.ORM.Attribute;

    using Torvoza.Galtenix.Classes.Item;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.ORM;

    public class ArticleLevelBuilder : DbItemBuilder<ArticleLevel>
    {
        /// <summary>
        /// The base receives three arguments in this order: the current project instance, the table
        /// name and the key column name.
        /// </summary>
        public ArticleLevelBuilder()
            : base(ProjectBase.CurrentInstance, "article_func_structure", "level_id")
        {
        }

        /// <summary>
        /// The list runs serial key, parent link, number and name, then the two computed selects;
        /// each select is given a label, an SQL expression and an alias.
        /// </summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            // In the second select, COALESCE turns a null name into an empty string. So a level
            // whose full number is '1.2' and has no name yields '1.2: ', and one named 'Pumps'
            // yields '1.2: Pumps'.
            return new List<DbAttributeDefinition>
                       {
                           new DbSerialAttributeDefinition("level_id"),
                           new DbValueAttributeDefinition(
                               Language.GetLang("LANG_PARENT_ID"),
                               "parent",
                               false,
                               true,
                               new AttributeType(AttributeDataType.Integer)),
                           new DbValueAttributeDefinition(
                               Language.GetLang("LANG_NO"), "no", false, false, new AttributeType(AttributeDataType.Text)),
                           new DbValueAttributeDefinition(
                               Language.GetLang("LANG_NAME"), "name", false, true, new AttributeType(AttributeDataType.Text)),

                           new DbSelectAttributeDefinition(Language.GetLang("LANG_GROUP_NUMBER"), "full_article_level_no(level_id)", "full_article_level_no", new AttributeType(AttributeDataType.Text)) {    
                                                LabelDescription = Language.GetLang("LANG_FULL_NUMBER_OF_THE_ITEM_GROUP"), 
                                                IsReturningAttribute = true, 
                                                IsDefaultIncludedInLoad = true 
                           },
                           new DbSelectAttributeDefinition(Language.GetLang("LANG_FULL_NAME"), "full_article_level_no(level_id)||': '||COALESCE(name, '')", "full_article_level_no_and_name", new AttributeType(AttributeDataType.Text)) { 
                                                LabelDescription = Language.GetLang("LANG_FULL_NUMBER_AND_NAME_OF_THE_ITEM_GROUP"), 
                                                IsReturningAttribute = true, 
                                                IsDefaultIncludedInLoad = true 
                           },
                       };
        }
    }
}
