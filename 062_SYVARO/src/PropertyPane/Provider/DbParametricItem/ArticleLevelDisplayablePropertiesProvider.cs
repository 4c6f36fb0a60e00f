/*
 * Describes an ArticleLevel for the property pane as a flat attribute list. The title prefers the
 * cached group name whose Position equals the level's Depth, and the pane is read-only for users
 * whose EquipmentRights exceed 1. Number and Name always appear, then one command-driven
 * classification row per item classification type. Admins additionally get ViewFilterType and a
 * sub-category row, where categories are chosen through a command and the text field can only
 * clear them.
 */
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Commands.Articles;
using DbParametricItemDisplayablePropertiesProvider = Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Domain.ArticleLevel>;
using ArticleLevel = Domain.ArticleLevel;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    public class ArticleLevelDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider
    {
        /// <summary>
        /// Scope for the classification and sub-category commands created by this provider.
        /// </summary>
        private readonly Mediator scope;

        public ArticleLevelDisplayablePropertiesProvider(ArticleLevel forItem)
            : this(Mediator.Instance, forItem)
        {
        }

        public ArticleLevelDisplayablePropertiesProvider(Mediator scope, ArticleLevel forItem)
            : base(forItem, new SqlExecuter())
        {
            this.scope = scope;
        }

        public override object Icon
        {
            get { return IconManager.GetArticleGroupImage("ArticleGroup32"); }
        }

        public override bool IsReadOnly
        {
            // Only EquipmentRights values of 1 or lower leave the pane editable.
            get { return ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 1; }
        }

        public override string Label
        {
            get
            {
                // With Depth 2 and a cached group name at Position 2 that name becomes the prefix;
                // without a match the localized article-level text is used.
                ArticleGroupName articleLevel = ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>().FirstOrDefault(g => g.Position == Item.Depth);
                return string.Format("{0}: {1}", articleLevel != null ? articleLevel.Name : Language.GetLang("LANG_ARTICLE_LEVEL"), Item.NumberAndName);
            }
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(ItemPropertyMapper<ArticleLevel> mapper)
        {
            IList<AttributeDefinition> attributeDefinitions = new List<AttributeDefinition>
            {
                mapper.GetProperty(x => x.Number),
                mapper.GetProperty(x => x.Name),
            };

            // ViewFilterType is offered only to admins.
            if (ProjectBase.CurrentInstance.CurrentUser.IsAdmin)
            {
                attributeDefinitions.Add(mapper.GetProperty(x => x.ViewFilterType));
            }

            // Classification rows are edited through SetArticleClassificationCommand and shown as
            // the entry's CodeAndName.
            foreach (ClassificationType classificationType in ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(x => x.IsItemClassification))
            {
                AttributeDefinition classificationAttribute = DisplayablePropertyBuilder.GetCommandAttribute(
                    classificationType,
                    mapper,
                    classificationType.Name,
                    classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                    new SetArticleClassificationCommand<ArticleLevel>(scope, classificationType),
                    classification => classification.CodeAndName);

                attributeDefinitions.Add(classificationAttribute);
            }

            // The sub-category row is admin-only as well and is appended after the classification
            // rows.
            if (ProjectBase.CurrentInstance.CurrentUser.IsAdmin)
            {
                AttributeDefinition subCategoryAttribute = AddSubCategoryAttribute();
                attributeDefinitions.Add(subCategoryAttribute);
            }

            return attributeDefinitions;
        }

        /// <summary>
        /// Builds a row that shows the level's sub-article categories as text and opens a selection
        /// command, with the text setter able only to clear them.
        /// </summary>
        private AttributeDefinition AddSubCategoryAttribute()
        {
            var attributeDefinition = new CustomGetSetAttributeDefinition<ArticleLevel>(Language.GetLang("LANG_SUB_ITEM_CATEGORIES"), Language.GetLang("LANG_ARTICLE_LEVEL"))
            {
                GetValueFunc = articleLevel =>
                {
                    // Null rather than an empty string when the level has no categories.
                    if (articleLevel.SubArticleCategories == null || !articleLevel.SubArticleCategories.Any())
                    {
                        return null;
                    }

                    // For example, categories named "Doors" and "Windows" display as "Doors,
                    // Windows".
                    return string.Join(", ", articleLevel.SubArticleCategories.Select(x => x.Name));
                },
                SetValueAction = (articleLevel, value) =>
                {
                    // A non-string value becomes null here and so is treated as empty.
                    var stringValue = value as string;
                    // Only an empty value clears an existing category list; any non-empty text is
                    // ignored, so categories are added only through the command.
                    if (string.IsNullOrEmpty(stringValue) && articleLevel.SubArticleCategories != null && articleLevel.SubArticleCategories.Any())
                    {
                        articleLevel.SubArticleCategories.Clear();
                    }
                }
            };

            // The command is bound to the Item present when this row is built.
            attributeDefinition.Command = new SelectSubArticleCategoriesForArticleLevelCommand(scope, Item);
            attributeDefinition.ControlType = Infrastructure.Property.Model.ControlType.LinkLabelAndButton;

            return attributeDefinition;
        }
    }
}
