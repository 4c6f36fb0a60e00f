/*
 * Supplies everything the property pane shows for one article: a header label, an icon, a subtitle
 * with creation and change stamps, the grouped editable properties, per-property read-only rules
 * and saving. Building the groups also stores the responsibility, tender group and note
 * definitions in fields. IsPropertyReadOnly later compares incoming definitions against those
 * fields, so its special rules only match once the groups have been built. Setter overrides send
 * edits of responsibility, default product and status values through handlers that validate the
 * value or refresh option lists. Saving writes the sub-article-as-property values before handing
 * over to the base save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.Dialogs;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Managers;
using Desktop.Common.MainViews;
using Domain;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Frontend.WPF.Services;
using Desktop.Articles.Commands;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Articles.PropertyPane
{
    /// <summary>
    /// Article-specific provider that layers permission checks, custom setters and extra groups on
    /// top of the generic parametric-item provider.
    /// </summary>
    public class ArticleDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Article>
    {
        /// <summary>
        /// Handles writes of the default product relation; it is wired in as that attribute's
        /// setter.
        /// </summary>
        private readonly SaveDefaultProduct defaultProduct;
        /// <summary>
        /// Builds and saves the rows for sub-articles shown as properties; it receives this
        /// provider so it can work against the current item.
        /// </summary>
        private readonly SubsAsProperties subAsProperty;
        private readonly Mediator scope;
        private readonly IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager;
        private readonly IItemCache itemCache;
        private readonly ILegacyDialog legacyDialog;
        private readonly IUserPermission userPermission;
        private readonly IIconHelper iconHelper;
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Set while building the groups; IsPropertyReadOnly matches against it to apply the
        /// note-edit permission.
        /// </summary>
        private DisplayableAttributeDefinitionProxy noteAttribute;
        /// <summary>
        /// Set while building the groups; IsPropertyReadOnly matches against it for the unlock
        /// override.
        /// </summary>
        private AttributeDefinition responsibilityProperty;
        private readonly IDbItemBuilder<Occurrence> occurrenceMapperBuilder;
        /// <summary>
        /// Assigned only when the user has tender read permission at group-building time.
        /// </summary>
        private AttributeDefinition tenderGroupProperty;

        public ArticleDisplayablePropertiesProvider(ISqlExecuterWithParams executer, Mediator scope, IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager, IItemCache itemCache, IPerspectiveModule module, ILegacyDialog legacyDialog, IChooseAnOptionFromDialog chooseAnOptionFromDialog, IUserPermission userPermission, IIconHelper iconHelper, ICommandFactory commandFactory, IDbItemPersisterFactory persisterFactory, IMessageBoxService messageBoxService, IDbItemBuilder<Article> dbItemMapperBuilder, IDbItemBuilder<Occurrence> occurrenceMapperBuilder, IItemPropertyMapperFactory itemPropertyMapperFactory) : base(executer, itemPropertyMapperFactory)
        {
            this.legacyDialog = legacyDialog;
            this.scope = scope;
            this.articleLevelInheritedPropertiesManager = articleLevelInheritedPropertiesManager;
            this.itemCache = itemCache;
            this.userPermission = userPermission;
            this.iconHelper = iconHelper;
            this.messageBoxService = messageBoxService;
            this.occurrenceMapperBuilder = occurrenceMapperBuilder;
            subAsProperty = new SubsAsProperties(this, commandFactory, persisterFactory, messageBoxService, dbItemMapperBuilder, occurrenceMapperBuilder);
            defaultProduct = new SaveDefaultProduct(this.scope, module, executer, chooseAnOptionFromDialog);        
        }

        public override string Label
        {
	        get
	        {
                // Blank or null identifiers are dropped, so no stray separators appear. For
                // example, Number "1001", empty BimId and ClassificationNumber "22.1" give
                // "<article>: 1001 / 22.1: <name>".
                return Language.GetLang("LANG_ARTICLE") + ": " + string.Join(" / ", new[] { Item.Number, Item.BimId, Item.ClassificationNumber }.Where(x => !string.IsNullOrEmpty(x))) + ": " + Item.Name;
	        }
        }

        public override object Icon
        {
            get
            {
                return iconHelper.GetIcon("ArticleIcon");
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return Item.IsReadOnly(userPermission);
            }
        }

        public override bool IsUnlockable
        {
            get
            {
                // Reads the boolean can-unlock attribute from the item; IsPropertyReadOnly uses
                // this for the responsibility property.
                return Item.GetBoolValue(GetCanUnlockAttributeDef());
            }
        }

        public override string SubTitle
        {
            get
            {
                // The cast goes through object because the factory is generic; it throws if the
                // factory returns another mapper type.
                ArticlePropertyMapper mapper = (ArticlePropertyMapper)(object)LegacyItemPropertyMapperFactory.Create<Article>();

                DbAttributeDefinition createdByAttribute = mapper.CreatedByAttribute;
                DbAttributeDefinition createdAttribute = mapper.CreatedAttribute;
                DbAttributeDefinition lastChangedByAttribute = mapper.LastChangedByAttribute;
                DbAttributeDefinition lastChangedAttribute = mapper.LastChangedAttribute;

                // If any of the four stamp attributes is absent, the subtitle is left empty rather
                // than shown half-filled.
                if (Item.HasAttribute(createdAttribute) == false || Item.HasAttribute(createdByAttribute) == false ||
                    Item.HasAttribute(lastChangedAttribute) == false ||Item.HasAttribute(lastChangedByAttribute) == false)
                {
                    return string.Empty;
                }

                // Two lines: the created date and author, then the last-change date and author.
                return "{0} {1} {2}\n{3} {4} {5}".FormatWith(Language.GetLang("LANG_CREATED"), Item.GetValue(createdAttribute), Item.GetValue(createdByAttribute),
                        Language.GetLang("LANG_UPDATED"), Item.GetValue(lastChangedAttribute), Item.GetValue(lastChangedByAttribute));
            }
        }

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            // Flattens the grouped definitions and then appends definitions that belong to no
            // group. The result therefore also covers the stamp attributes SubTitle reads and the
            // attribute IsUnlockable reads.
            List<IDisplayablePropertyDefinition> list = GetDisplayablePropertiesGroupCollection().Definitions.ToList();

            ArticlePropertyMapper mapper = (ArticlePropertyMapper)(object)LegacyItemPropertyMapperFactory.Create<Article>();
            list.Add(mapper.CreatedByAttribute);
            list.Add(mapper.CreatedAttribute);
            list.Add(mapper.LastChangedByAttribute);
            list.Add(mapper.LastChangedAttribute);

            list.Add(GetCanUnlockAttributeDef());

            return list;
        }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // Note editability depends only on the note permission and ignores the base rules.
            if (definition.Equals(noteAttribute))
            {
                return !userPermission.CanEditArticleNote();
            }

            // Responsibility stays editable on a locked article that can be unlocked. In every
            // other case it falls through to the base answer.
            if (definition.Equals(responsibilityProperty))
            {
                if (base.IsPropertyReadOnly(definition) && IsUnlockable)
                {
                    return false;
                }
            }

            // Tender group editability depends solely on tender write rights.
            if (definition.Equals(tenderGroupProperty))
            {
                return !userPermission.TenderRights.HasWritePermission();
            }

            return base.IsPropertyReadOnly(definition);
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<Article> propertyMapper)
        {
            // Reset on each rebuild so actions from an earlier build do not pile up.
            PropertyActions = new List<IPropertyAction>();

            // Throws if the mapper passed in is not an ArticlePropertyMapper.
            IArticlePropertyMapperSettings settings = ((ArticlePropertyMapper)propertyMapper).Settings;
            DisplayablePropertiesGroupCollection col = new DisplayablePropertiesGroupCollection();

            DisplayablePropertiesGroup generalGroup  = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.Number), propertyMapper.GetProperty(x => x.BimId));
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.Name));
            
            // Price, price date and price comment rows appear only for users who may see prices.
            if (userPermission.CanSeePrice) 
            {
                var latestPriceUpdateProperty = propertyMapper.GetProperty(x => x.PriceDate).AsProxy();
                latestPriceUpdateProperty.ControlType = ControlType.Date;
                // Shows the date in the current culture's short pattern; the format stays null if
                // no current format info exists.
                latestPriceUpdateProperty.StringFormat = DateTimeFormatInfo.CurrentInfo?.ShortDatePattern;
                generalGroup.AddRow(propertyMapper.GetProperty(x => x.Price), latestPriceUpdateProperty);
                generalGroup.AddRow(propertyMapper.GetProperty(x => x.PriceComment));
            }

            // The price reference is shown regardless of price visibility.
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.PriceReference));
            generalGroup.AddRow(propertyMapper.GetProperty(x => x.ToBeModeled), propertyMapper.GetProperty(x => x.Ase).OverrideHelpTextConstant("LANG_BIP_TOOLTIP"));
            col.AddGroup(generalGroup);

            DisplayablePropertiesGroup connectionsGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));
            // Kept in a field for IsPropertyReadOnly; its setter also refreshes option lists after
            // each change.
            responsibilityProperty = propertyMapper.GetProperty(x => x.Responsibility);
            OverrideSetValue(responsibilityProperty, (def, article, value) => OnUpdateResponsibility(article, def, value));
            
            connectionsGroup.AddRow(responsibilityProperty);

            connectionsGroup.AddRow(propertyMapper.GetProperty(x => x.BudgetGroup));
            if (userPermission.TenderRights.HasReadPermission())
            {
                // The tender group is shown as a command button that opens a dialog to pick a
                // group, and it displays the group's code and name.
                tenderGroupProperty = DisplayablePropertyBuilder.GetCommandAttribute<TenderGroup>(x => x.TenderGroup, propertyMapper, Language.GetLang("LANG_TENDER_GROUP"), string.Empty, new SetTenderGroupOnArticleCommand(scope, legacyDialog), tendergroup => tendergroup.CodeAndName);
                connectionsGroup.AddRow(tenderGroupProperty);
            }

            connectionsGroup.AddRow(propertyMapper.GetProperty(x => x.NkknGroup));

            // Takes the first Article-to-ArticleDefaultProduct relation attribute; if the mapper
            // has none, the default product row is left out.
            var defaultProductDef = propertyMapper.GetAllProperties().OfType<DbRelationOptionsAttributeDefinition<Article, ArticleDefaultProduct>>().Cast<AttributeDefinition>().FirstOrDefault();

            if (defaultProductDef != null)
            {
                connectionsGroup.AddRow(defaultProductDef.OverrideHelpTextConstant("LANG_DEFAULT_PRODUCT_TOOLTIP"));
                OverrideSetValue(defaultProductDef, defaultProduct.Save);
            }
            col.AddGroup(connectionsGroup);
            
            DisplayablePropertiesGroup noteGroup  = new DisplayablePropertiesGroup(Language.GetLang("LANG_NOTE"));
            AttributeDefinition noteProperty = propertyMapper.GetProperty(x => x.Note);
            // Read-only is set on the definition itself; the proxy gives it an empty label and a
            // multi-line memo control.
            noteProperty.OverrideIsReadOnly(!userPermission.CanEditArticleNote());
            noteAttribute = new DisplayableAttributeDefinitionProxy(noteProperty) { Label = string.Empty, ControlType = ControlType.Memo };
            noteGroup.AddRow(noteAttribute);
            col.AddGroup(noteGroup);

            var classifications = settings.ClassificationTypes;
            // The classification group exists only when the settings list at least one
            // classification type.
            if (classifications.Any())
            {
                DisplayablePropertiesGroup classificationsGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));

                foreach (var classificationType in classifications)
                {
                    // Each type becomes a button that opens the classification picker. Its help
                    // text says coding for number-giving types and classification for the rest.
                    var classificationTypeDisplayItemProperty = DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType, propertyMapper, classificationType.Name, classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                        new DelegateCommand(guiElement => SetClassification(classificationType, guiElement)), classification => classification.DisplayValue);

                    classificationsGroup.AddRow(classificationTypeDisplayItemProperty);

                    // Number-giving types that are not system classifications get their run number
                    // and classification number rows right below them.
                    if (classificationType.IsNumberGiving && !classificationType.IsSystemClassification)
                    {
                        classificationsGroup.AddRow(propertyMapper.GetProperty(x => x.RunNo));
                        classificationsGroup.AddRow(propertyMapper.GetProperty(x => x.ClassificationNumber));
                    }
                }

                col.AddGroup(classificationsGroup);
            }

            var statusTypes = settings.StatusTypes;
            if (statusTypes.Any())
            {
                DisplayablePropertiesGroup statesGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));
                foreach (var stateType in statusTypes)
                {
                    // Each status type is exposed through its own related mapper, looked up by the
                    // type's id.
                    AttributeDefinition stateProperty = propertyMapper.GetExtraRelatedMapper<ClassificationEntry>(stateType.Id).ExposeAsAttribute;
                    // Only admins get an empty choice, so only they can clear a status.
                    stateProperty.OverrideIncludeEmptyValueChoice(userPermission.IsAdmin);

                    OverrideSetValue(stateProperty, (def, article, value) => OnUpdateClassificationStatus(article, def, value));
                    statesGroup.AddRow(stateProperty);

                    if (stateType.IsNumberGiving && !stateType.IsSystemClassification)
                    {
                        statesGroup.AddRow(propertyMapper.GetProperty(x => x.RunNo));
                        statesGroup.AddRow(propertyMapper.GetProperty(x => x.ClassificationNumber));
                    }
                }
                col.AddGroup(statesGroup);
            }

            // Only sub-article categories that are set on this article get a row; the rest of the
            // definitions are skipped.
            List<SubArticleCategory> setArticleCategories = articleLevelInheritedPropertiesManager.GetSubArticleCategories(Item).ToList();
            var subCategoryDefinitions = subAsProperty.GetSubCategoryDefinitions(propertyMapper);
            DisplayablePropertiesGroup subArticleAsPropertyGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));
            foreach (var subCategoryDefinition in subCategoryDefinitions)
            {
                if (setArticleCategories.Contains(subCategoryDefinition.Key))
                {
                    subArticleAsPropertyGroup.AddRow(subCategoryDefinition.Value);
                }
            }

            // An empty sub-article group is not added.
            if (subArticleAsPropertyGroup.Rows.Any())
            {
                col.AddGroup(subArticleAsPropertyGroup);
            }

            // Composite attributes are appended after all fixed groups.
            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties(propertyMapper, col, itemCache, typeof(Article));
            return col;
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<Article> propertyMapper)
        {
            // Drops attributes whose string id contains "dyn_article_"; for example, an id
            // "dyn_article_weight" would be removed.
            return base.GetAttributesForPropertyPane(propertyMapper).Where(d => !d.StringId.Contains("dyn_article_")).ToList();
        }

        public override bool Save()
        {
            // Short-circuits, so base.Save runs only if the sub-article values saved; otherwise
            // false is returned and nothing else is written.
            return subAsProperty.Save(Item) && base.Save();
        }

        public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            // Sub-article values of every article provider are saved first, and their results are
            // ignored. The full list, non-article providers included, then goes to the base.
            List<IDisplayablePropertiesProvider> distinctProviders = providers.AsList();
            distinctProviders.OfType<ArticleDisplayablePropertiesProvider>().ForEach(p => p.subAsProperty.Save(p.Item));
            
            return base.SaveMultiple(distinctProviders);
        }

        /// <summary>
        /// Callback for the classification dialog. It does nothing when either argument is null;
        /// otherwise the parameter must be a GuiElementButton, or the cast throws.
        /// </summary>
        private static void AssignClassification(object parameter, ClassificationEntry classification)
        {
            if (parameter == null || classification == null)
            {
                return;
            }

            ((GuiElementButton)parameter).SetCommandResult(classification);
        }

        /// <summary>
        /// After setting the value, it refreshes the definition's options if the definition
        /// supports that, so the choices offered match the new value.
        /// </summary>
        private void OnUpdateResponsibility(Article article, AttributeDefinition def, object value)
        {
            article.SetValue(def, value);
            (def as IRefreshValueOptions)?.RefreshValueOptions(new[] { article });
        }

        /// <summary>
        /// Opens a single-choice picker for this type limited to read permission, and puts the
        /// chosen entry on the button that was clicked.
        /// </summary>
        private void SetClassification(ClassificationType classificationType, object guiElement)
        {
            legacyDialog.ClassificationSingle(classificationType, classification => AssignClassification(guiElement, classification), PermissionLevel.ReadPermission);
        }

        /// <summary>
        /// If validation fails, neither the value is set nor the options refreshed.
        /// </summary>
        private void OnUpdateClassificationStatus(Article article, AttributeDefinition def, object value)
        {
            var definition = def as DbRelationOptionsAttributeDefinition<Article, ClassificationEntry>;

            if (def != null)
            {
                if (!ValidateClassificationValue(definition, value))
                {
                    return;
                }
            }
            article.SetValue(def, value);
            (def as IRefreshValueOptions)?.RefreshValueOptions(new[] { article });
        }

        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Article, ClassificationEntry> def, object value)
        {
            if (def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
            {
                return true;
            }

            if (!def.Options.Contains(value))
            {
                return false;
            }

            return true;
        }
    }
}
