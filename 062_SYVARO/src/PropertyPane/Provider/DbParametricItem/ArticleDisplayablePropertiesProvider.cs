/*
 * Builds the property-pane description of an Article: its title, icon, read-only state, grouped
 * property rows and saving. GetDisplayablePropertiesGroupCollection assembles general,
 * connections, note, classification and sub-article groups from the mapper. While doing so it
 * stores the note proxy in noteAttribute, which IsPropertyReadOnly later compares against.
 * Sub-article values held by SubAsProperty are written to each article before the base save runs,
 * for both single and multiple saves.
 */
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SYVARO.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SYVARO.Articles.Services;
using SYVARO.Commands.Articles;
using SYVARO.Managers;
using SYVARO.Products.Services;
using DbParametricItemDisplayablePropertiesProvider = Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Domain.Article>;
using Article = Domain.Article;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    public class ArticleDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider
    {
        /// <summary>
        /// Read once when the provider is created and used only for the note's read-only rule;
        /// IsReadOnly reads CurrentUser again on each call.
        /// </summary>
        private readonly IUserPermission user = ProjectBase.CurrentInstance.CurrentUser;
        /// <summary>
        /// Its Save is passed to OverrideSetValue for the default-product row while the groups are
        /// built.
        /// </summary>
        protected readonly SaveDefaultProduct DefaultProduct;
        /// <summary>
        /// Supplies one definition per sub-article category for the last group, and writes those
        /// values back to the article in Save and SaveMultiple.
        /// </summary>
        protected readonly SubsAsProperties SubAsProperty;

        private readonly Mediator scope;
        /// <summary>
        /// Stays null until GetDisplayablePropertiesGroupCollection(mapper) has run, and is
        /// replaced by a new proxy each time that method runs.
        /// </summary>
        private DisplayableAttributeDefinitionProxy noteAttribute;

        /// <summary>
        /// Uses the shared Mediator.Instance as the scope for the commands this provider creates.
        /// </summary>
        public ArticleDisplayablePropertiesProvider(Article forItem)
            : this(Mediator.Instance, forItem)
        {
        }

        public ArticleDisplayablePropertiesProvider(Mediator scope, Article forItem)
            : base(forItem, new SqlExecuter())
        {
            // The same scope is given to the tender-group and classification commands and to
            // SubsAsProperties, which also receives this provider.
            this.scope = scope;
            SubAsProperty = new SubsAsProperties(scope, this);
            DefaultProduct = new SaveDefaultProduct();
        }

        public override string Label
        {
            // Empty parts are skipped before joining, e.g. Number "A1", BimId "",
            // ClassificationNumber "27.1", Name "Door" gives "A1 / 27.1: Door"; with all three
            // parts empty the label becomes ": Door".
            get { return string.Format("{0}: {1}", string.Join(" / ", new[] { Item.Number, Item.BimId, Item.ClassificationNumber }.Where(x => !string.IsNullOrEmpty(x))), Item.Name); }
        }

        public override object Icon
        {
            get { return IconManager.GetArticleImage("Article32"); }
        }

        public override bool IsReadOnly
        {
            // The whole pane is locked when the item itself is read-only or the current user
            // carries the article-specification restriction flag.
            get { return Item.IsReadOnly || ProjectBase.CurrentInstance.CurrentUser.IsArticleSpecificationFlagRestricted; }
        }

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            // Flattens the grouped layout into one list of definitions, so both views show the
            // same set.
            return GetDisplayablePropertiesGroupCollection().Definitions.ToList();
        }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // Matches the stored proxy rather than the mapper's Note property, because the note
            // row holds the proxy; an EquipmentRights value of 4 locks it.
            if (definition.Equals(noteAttribute))
            {
                return user.EquipmentRights == 4;
            }

            return base.IsPropertyReadOnly(definition);
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(ItemPropertyMapper<Article> mapper)
        {
            DisplayablePropertiesGroupCollection collection = new DisplayablePropertiesGroupCollection();

            DisplayablePropertiesGroup generalGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            // Each AddRow call forms one row, so two arguments place two properties side by side,
            // here Number and BimId.
            generalGroup.AddRow(mapper.GetProperty(x => x.Number), mapper.GetProperty(x => x.BimId));
            generalGroup.AddRow(mapper.GetProperty(x => x.Name));
            generalGroup.AddRow(mapper.GetProperty(x => x.Price), mapper.GetProperty(x => x.PriceDate));
            generalGroup.AddRow(mapper.GetProperty(x => x.PriceComment));
            generalGroup.AddRow(mapper.GetProperty(x => x.PriceReference));
            generalGroup.AddRow(mapper.GetProperty(x => x.ToBeModeled), mapper.GetProperty(x => x.Ase).WithToolTip(Language.GetLang("LANG_BIP_TOOLTIP")));
            collection.AddGroup(generalGroup);

            var connectionsGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));
            connectionsGroup.AddRow(mapper.GetProperty(x => x.Responsibility));
            connectionsGroup.AddRow(mapper.GetProperty(x => x.BudgetGroup));
            // Tender group is edited through SetTenderGroupOnArticleCommand instead of direct
            // entry, and its value is shown as the group's CodeAndName.
            AttributeDefinition attributeDefinition = DisplayablePropertyBuilder.GetCommandAttribute(x => x.TenderGroup, mapper, Language.GetLang("LANG_TENDER_GROUP"), string.Empty, new SetTenderGroupOnArticleCommand(scope), tenderGroup => tenderGroup.CodeAndName);
            connectionsGroup.AddRow(attributeDefinition);
            connectionsGroup.AddRow(mapper.GetProperty(x => x.NkknGroup));

            // The default-product property is found by its definition type rather than by a
            // selector, taking the first match.
            AttributeDefinition defaultProductProperty = mapper.GetAllProperties()
                .OfType<DbRelationOptionsAttributeDefinition<Article, ArticleDefaultProduct>>()
                .Cast<AttributeDefinition>()
                .FirstOrDefault();

            // When the mapper has no such definition, the connections group is added without a
            // default-product row.
            if (defaultProductProperty != null)
            {
                connectionsGroup.AddRow(defaultProductProperty.WithToolTip(Language.GetLang("LANG_DEFAULT_PRODUCT_TOOLTIP")));
                OverrideSetValue(defaultProductProperty, DefaultProduct.Save);
            }

            collection.AddGroup(connectionsGroup);

            DisplayablePropertiesGroup noteGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_NOTE"));
            AttributeDefinition noteProxy = mapper.GetProperty(x => x.Note);
            // The read-only rule is set on the underlying definition too, before it is wrapped in
            // the proxy.
            noteProxy.IsReadOnly = user.EquipmentRights == 4;

            // Empty label and a TextBox control; the proxy is kept in noteAttribute so
            // IsPropertyReadOnly can recognise it.
            noteAttribute = new DisplayableAttributeDefinitionProxy(noteProxy) { Label = string.Empty, ControlType = ControlType.TextBox };
            noteGroup.AddRow(noteAttribute);
            collection.AddGroup(noteGroup);

            DisplayablePropertiesGroup classificationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));

            // One row for each cached classification type marked as an item classification;
            // number-giving types are labelled with the coding text.
            foreach (ClassificationType classificationType in from x in ProjectBase.CurrentInstance.Cache.Items<ClassificationType>() where x.IsItemClassification select x)
            {
                AttributeDefinition classificationAttribute = DisplayablePropertyBuilder.GetCommandAttribute(
                    classificationType,
                    mapper,
                    classificationType.Name,
                    classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                    new SetArticleClassificationCommand<Article>(scope, classificationType),
                    classification => classification.CodeAndName);

                classificationGroup.AddRow(classificationAttribute);

                // RunNo and ClassificationNumber follow each number-giving type that is not a
                // system classification, so two such types add these two rows twice.
                if (classificationType.IsNumberGiving && !classificationType.IsSystemClassification)
                {
                    classificationGroup.AddRow(mapper.GetProperty(x => x.RunNo));
                    classificationGroup.AddRow(mapper.GetProperty(x => x.ClassificationNumber));
                }
            }

            // Materialised once so the Contains checks in the loop below do not query the manager
            // again for every category.
            IEnumerable<SubArticleCategory> subArticleCategories = ArticleLevelInheritedPropertiesManager.Instance.GetSubArticleCategories(Item).ToList();
            collection.AddGroup(classificationGroup);

            DisplayablePropertiesGroup subAsPropertyGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));
            foreach (KeyValuePair<SubArticleCategory, AttributeDefinition> subArticleCategory in SubAsProperty.GetSubCategoryDefinitions(mapper))
            {
                // Only categories that apply to this article get a row; the group is still added
                // when none match.
                if (subArticleCategories.Contains(subArticleCategory.Key))
                {
                    subAsPropertyGroup.AddRow(subArticleCategory.Value);
                }
            }

            collection.AddGroup(subAsPropertyGroup);
            return collection;
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(ItemPropertyMapper<Article> propertyMapper)
        {
             // Hides every definition whose StringId contains "dyn_article_" from the base list.
             return base.GetAttributesForPropertyPane(propertyMapper).Where(d => !d.StringId.Contains("dyn_article_")).ToList();
        }

        public override bool Save()
        {
            // Sub-article values are written to the item first, and the result of the base save is
            // returned.
            SubAsProperty.Save(Item);
            return base.Save();
        }

        public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            // Every provider must be an ArticleDisplayablePropertiesProvider or the cast throws;
            // all items are saved through this instance's SubAsProperty before the base
            // multi-save.
            providers.Cast<ArticleDisplayablePropertiesProvider>().Select(p => p.Item).ForEach(SubAsProperty.Save);
            return base.SaveMultiple(providers);
        }
    }
}
