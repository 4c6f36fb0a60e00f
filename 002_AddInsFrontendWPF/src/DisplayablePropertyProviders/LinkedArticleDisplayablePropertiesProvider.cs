/*
 * Builds the property-pane layout for an article shown as a linked item, as groups of attribute
 * definitions for marks, connections, note, classification, status, sub-articles and composite
 * attributes. The constructor accepts only the concrete ArticlePropertyMapper, and adds a
 * link-instance toolbar button when the first external selection is an external instance.
 * DoBuildDisplayableProperties stores the responsibility and tender group definitions in fields
 * that IsPropertyReadOnly later compares against, so those two checks depend on a build having
 * run. Several definitions get their setters replaced through OverrideSetValue, so edits pass
 * through validation, option refresh or the sub-article and default-product helpers, and Save
 * persists sub-article assignments through setSubAsProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infrastructure.ORM.Property.Mapper;
using Frontend.WPF.Icons;
using Languages;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Desktop.Common;
using Desktop.Common.Managers;
using Desktop.Articles.PropertyPane;
using Desktop.Common.Commands;
using Infrastructure.ORM;
using Domain;
using Ninject;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.CompositeAttributes;
using Infrastructure.Property.Model;
using Infrastructure.ORM.Attribute;
using Image = System.Windows.Controls.Image;
using Domain.Services;
using Desktop.Articles.Commands;
using Frontend.Infrastructure.Commands;
using Integration.Concepts;
using Infrastructure.Extensions;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Desktop.Systems;
using Desktop.Common.Toolbar.Controls;
using AddIns.Frontend.WPF.Common;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public abstract class LinkedArticleDisplayablePropertiesProvider : LinkedItemDisplayablePropertiesProviderBase<Article>
	{
		/// <summary>
		/// Read for the external selection in the constructor and handed to the toolbar button and
		/// the tender group command.
		/// </summary>
		private readonly Mediator scope;
		private readonly IIconHelper iconHelper;
		private readonly IItemPropertyMapper<Article> articlePropertyMapper;
		private readonly IArticleDisplayablePropertyMapperSettings articlePropertyMapperSettings;
		private readonly IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager;
		private readonly IUserPermission userPermission;
		private readonly IItemCache itemCache;
		private readonly ILegacyDialog legacyDialog;
		private readonly SaveDefaultProduct defaultProduct;
		private readonly SetSubAsProperty setSubAsProperty;
		private readonly ICommandFactory commandFactory;

		/// <summary>
		/// Assigned only by DoBuildDisplayableProperties and null before it runs;
		/// tenderGroupProperty also stays null when the user lacks tender read permission, so the
		/// Equals checks in IsPropertyReadOnly then never match.
		/// </summary>
		private AttributeDefinition responsibilityProperty;
		private AttributeDefinition tenderGroupProperty;
		/// <summary>
		/// Cache filled on the first GetSubCategoryDefinitions call and reused afterwards, so later
		/// builds keep the same definition instances and their setter overrides.
		/// </summary>
		private List<KeyValuePair<SubArticleCategory, AttributeDefinition>> subArticleCategoryDefs;

		protected LinkedArticleDisplayablePropertiesProvider(Mediator scope, IIconHelper iconHelper, IItemPropertyMapper<Article> articlePropertyMapper, IDbItemBuilder<Article> itemBuilder,
			IArticleDisplayablePropertyMapperSettings articlePropertyMapperSettings,IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager, IUserPermission userPermission,
			IItemCache itemCache, ILegacyDialog legacyDialog, SaveDefaultProduct defaultProduct,
			SetSubAsProperty setSubAsProperty, ICommandFactory commandFactory, ILinkedItemAttributeConfigurationProvider configProvider, ISyncDirectionIconFactory syncDirectionIconFactory,
			ILinkInstanceCommand linkInstanceListener)
			: base(itemBuilder, syncDirectionIconFactory, configProvider)
		{
			// DoBuildDisplayableProperties and GetSubCategoryDefinitions cast to
			// ArticlePropertyMapper, so any other mapper is rejected here rather than failing on
			// the first build.
			if (!(articlePropertyMapper is ArticlePropertyMapper))
			{
				throw new ArgumentException("Must provide actual ArticlePropertyMapper", "articlePropertyMapper");
			}

			this.scope = scope;
			this.iconHelper = iconHelper;
			this.articlePropertyMapper = articlePropertyMapper;
			this.articlePropertyMapperSettings = articlePropertyMapperSettings;
			this.articleLevelInheritedPropertiesManager = articleLevelInheritedPropertiesManager;
			this.userPermission = userPermission;
			this.itemCache = itemCache;
			this.legacyDialog = legacyDialog;
			this.defaultProduct = defaultProduct;
			this.setSubAsProperty = setSubAsProperty;
			this.commandFactory = commandFactory;
			// Only the first selected entry is tested; with an empty selection the
			// null-conditional chain yields null, the type test is false and no button is added.
			var selection = scope.For<ExternalSelection>().Selection.Get();
			if (selection.FirstOrDefault()?.Item?.ExternalElement is IExternalInstance)
			{
				var linkInstanceButton = new ToolbarButtonViewModel(scope, linkInstanceListener, "OccurrenceIcon", "LinkIcon", CanExecuteThread.Async)
				{
					ToolTip = Language.GetLang("LANG_LINK_SELECTED_FAMILY_INSTANCE")
				};
				Buttons.Add(linkInstanceButton);
			}

		}

		public override object Icon => iconHelper.GetIcon("ArticleIcon");

		public override string Label => Language.GetLang("LANG_ARTICLE") + " " + Item.Label;

		/// <summary>
		/// With no item loaded the whole provider counts as read-only.
		/// </summary>
		public override bool IsReadOnly => Item?.IsReadOnly(userPermission) ?? true;

		/// <summary>
		/// Checks run in order: a base read-only result wins; responsibility stays editable on a
		/// locked article while IsUnlockable holds; tender group follows tender write rights alone;
		/// everything else follows IsReadOnly. Example: read-only article, unlockable, base false
		/// gives false for responsibility and true for Name.
		/// </summary>
		public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
		{
			if (base.IsPropertyReadOnly(definition))
			{
				return true;
			}

			if (definition.Equals(responsibilityProperty) && IsUnlockable)
			{
				return false;
			}
			
			if (definition.Equals(tenderGroupProperty))
			{
				return userPermission.TenderRights.HasWritePermission() == false;
			}
			return IsReadOnly;
		}

		public override bool ValidateChangesBeforeSave(IEnumerable<global::Frontend.WPF.Property.IProperty> properties)
		{
			return true;
		}

		public override void PerformPostSaveActions(IEnumerable<global::Frontend.WPF.Property.IProperty> properties, bool itemIsNew = false)
		{
		}

		/// <summary>
		/// Persists only the sub-article assignments and reports success unconditionally.
		/// </summary>
		public override bool Save()
		{
			setSubAsProperty.Save(Item);

			return true;
		}

		/// <summary>
		/// Creates a new group collection on each call, and as side effects sets the responsibility
		/// and tender group fields and registers setter overrides on the definitions it adds.
		/// </summary>
		protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
		{
			var displayableProperties = new DisplayablePropertiesGroupCollection();
			var mapper = (ArticlePropertyMapper) articlePropertyMapper;
			var settings = articlePropertyMapperSettings;

			var featureOverallMarksProperties = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
			featureOverallMarksProperties.AddRow(mapper.GetProperty(x => x.Number), mapper.GetProperty(x => x.BimId));
			featureOverallMarksProperties.AddRow(mapper.GetProperty(x => x.Name));
			// Price, price date and price comment appear only for users who may see prices;
			// PriceReference is shown either way.
			if (userPermission.CanSeePrice)
			{
				var priceDateDefinition = mapper.GetProperty(x => x.PriceDate);
				// The price date is shown as a date using the current culture's short date
				// pattern.
				priceDateDefinition.OverrideControlType(ControlType.DateTime);
				priceDateDefinition.OverrideStringFormat(DateTimeFormatInfo.CurrentInfo?.ShortDatePattern);
				featureOverallMarksProperties.AddRow(mapper.GetProperty(x => x.Price), priceDateDefinition);
				featureOverallMarksProperties.AddRow(mapper.GetProperty(x => x.PriceComment));
			}

			featureOverallMarksProperties.AddRow(mapper.GetProperty(x => x.PriceReference));
			featureOverallMarksProperties.AddRow(
				mapper.GetProperty(x => x.ToBeModeled),
				mapper.GetProperty(x => x.Ase).OverrideHelpTextConstant("LANG_BIP_TOOLTIP")
			);

			displayableProperties.AddGroup(featureOverallMarksProperties);

			var connectionsGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));
			this.responsibilityProperty = mapper.GetProperty(x => x.Responsibility);
			// Edits to responsibility go through OnUpdateResponsibility, which refreshes the value
			// options after setting the value.
			OverrideSetValue(responsibilityProperty, (def, article, value) => OnUpdateResponsibility(article, def, value));
			connectionsGroup.AddRow(responsibilityProperty);
			connectionsGroup.AddRow(mapper.GetProperty(x => x.BudgetGroup));
			if (userPermission.TenderRights.HasReadPermission())
			{
				this.tenderGroupProperty = DisplayablePropertyBuilder.GetCommandAttribute(x => x.TenderGroup, mapper, Language.GetLang("LANG_TENDER_GROUP"), String.Empty,
					new SetTenderGroupOnArticleCommand(scope, legacyDialog), x => x.CodeAndName);
				connectionsGroup.AddRow(tenderGroupProperty);
			}
			connectionsGroup.AddRow(mapper.GetProperty(x => x.NkknGroup));
			// The default product definition is located by its generic type among all mapper
			// properties; the first match is used and the row is omitted when none exists.
			var defaultProductAttribute =
				mapper.GetAllProperties().OfType<DbRelationOptionsAttributeDefinition<Article, ArticleDefaultProduct>>().Cast<AttributeDefinition>().FirstOrDefault();
			if (defaultProductAttribute != null)
			{
				connectionsGroup.AddRow(defaultProductAttribute.OverrideHelpTextConstant("LANG_DEFAULT_PRODUCT_TOOLTIP"));
				OverrideSetValue(defaultProductAttribute, defaultProduct.Save);
			}
			displayableProperties.AddGroup(connectionsGroup);

			#region Notes
			var noteGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_NOTE"));
			var noteProperty = mapper.GetProperty(x => x.Note);
			// The note's read-only state depends only on the note-editing permission, not on the
			// article's own read-only state.
			noteProperty.OverrideIsReadOnly(userPermission.CanEditArticleNote() == false);

			// The proxy shows the note with an empty label as multi-line text.
			var noteDisplayableProperty = new DisplayableAttributeDefinitionProxy(noteProperty)
			{
				Label = String.Empty,
				ControlType = ControlType.MultiLineText
			};
			noteGroup.AddRow(noteDisplayableProperty);
			displayableProperties.AddGroup(noteGroup);
			#endregion

			// The classification group is added only when settings list at least one type; each
			// type gets a command attribute that opens the classification dialog through
			// SetClassification.
			var classificationTypes = settings.ClassificationTypes.AsList();
			if (classificationTypes.Any())
			{
				var categorizationProperties = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));
				foreach (var classificationType in classificationTypes)
				{
					var classificationProperty =
						DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType, mapper, classificationType.Name,
							classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
							new DelegateCommand(guiElement => SetClassification(classificationType, guiElement)), classification => classification.DisplayValue);
					categorizationProperties.AddRow(classificationProperty);

					// RunNo and ClassificationNumber follow each number-giving, non-system type,
					// so two such types add these rows twice.
					if (classificationType.IsNumberGiving && !classificationType.IsSystemClassification)
					{
						categorizationProperties.AddRow(mapper.GetProperty(x => x.RunNo));
						categorizationProperties.AddRow(mapper.GetProperty(x => x.ClassificationNumber));
					}
				}
				displayableProperties.AddGroup(categorizationProperties);
			}

			var statusTypes = settings.StatusTypes.AsList();
			if (statusTypes.Any())
			{
				var statusProperties = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));
				foreach (var classificationType in statusTypes)
				{
					// Each status type is exposed through the extra related mapper keyed by its
					// id, and only admins get an empty choice.
					var attribute = mapper.GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id).ExposeAsAttribute;
					attribute.OverrideIncludeEmptyValueChoice(userPermission.IsAdmin);

					// Values outside the attribute's options are dropped by
					// OnUpdateClassificationStatus instead of being set.
					OverrideSetValue(attribute, (def, article, value) => OnUpdateClassificationStatus(article, def, value));
					statusProperties.AddRow(attribute);

					if (classificationType.IsNumberGiving && !classificationType.IsSystemClassification)
					{
						statusProperties.AddRow(mapper.GetProperty(x => x.RunNo));
						statusProperties.AddRow(mapper.GetProperty(x => x.ClassificationNumber));
					}
				}
				displayableProperties.AddGroup(statusProperties);
			}

			// Definitions are built for every configured category, but only those the manager
			// returns for this article become rows; the group is added even when it ends up empty.
			var subCategoryTypes = articleLevelInheritedPropertiesManager.GetSubArticleCategories(Item).ToList();
			var subArticlePropertyGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));
			foreach (var definition in GetSubCategoryDefinitions(mapper))
			{
				if (subCategoryTypes.Contains(definition.Key))
				{
					subArticlePropertyGroup.AddRow(definition.Value);
				}
			}

			displayableProperties.AddGroup(subArticlePropertyGroup);

			// Composite attributes are appended after all the fixed groups.
			CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties(mapper, displayableProperties, itemCache, typeof(Article));

			return displayableProperties;
		}
		/// <summary>
		/// Returns the cached list once built, whatever mapper is passed on later calls; a mapper
		/// that is not ArticlePropertyMapper throws ArgumentException.
		/// </summary>
		private IEnumerable<KeyValuePair<SubArticleCategory, AttributeDefinition>> GetSubCategoryDefinitions(IItemPropertyMapper<Article> baseMapper)
		{
			var mapper = baseMapper as ArticlePropertyMapper;
			if (mapper == null)
			{
				throw new ArgumentException("baseMapper");
			}

			if (subArticleCategoryDefs != null)
			{
				return subArticleCategoryDefs;
			}

			subArticleCategoryDefs = new List<KeyValuePair<SubArticleCategory, AttributeDefinition>>();
			foreach (var subCategoryType in mapper.Settings.SubArticleCategories)
			{
				AttributeDefinition attribute;
				// Categories without an article level get a plain command attribute; those with a
				// level also get a drop-down filled by GetArticleInGroup with that level's
				// articles.
				if (subCategoryType.ArticleLevel == null)
				{
					attribute = DisplayablePropertyBuilder.GetCommandAttribute<Article>(subCategoryType, mapper, subCategoryType.Name,
						Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"), commandFactory.Create<SetSubArticleCommand>(),
						articleAsSub => articleAsSub.Label);
				}
				else
				{
					attribute = DisplayablePropertyBuilder.GetCommandAttributeWithDropDown<Article>(subCategoryType, mapper, subCategoryType.Name,
						Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"), commandFactory.Create<SetSubArticleCommand>(),
						articleAsSub => articleAsSub.Label,
						articles => GetArticleInGroup(subCategoryType.ArticleLevel), true);
				}
				SubArticleCategory type = subCategoryType;
				// Edits are routed to setSubAsProperty.SetValue together with this category.
				OverrideSetValue(attribute, (definition, article, value) => setSubAsProperty.SetValue(definition, article, type, value));
				subArticleCategoryDefs.Add(new KeyValuePair<SubArticleCategory, AttributeDefinition>(subCategoryType, attribute));
			}
			return subArticleCategoryDefs;
		}

		/// <summary>
		/// Callback from the classification dialog; a null button or null classification leaves the
		/// button unchanged, and any non-null parameter must be a GuiElementButton or the cast
		/// throws.
		/// </summary>
		private void AssignClassification(object parameter, ClassificationEntry classification)
		{
			if (parameter == null || classification == null)
			{
				return;
			}
			((GuiElementButton)parameter).SetCommandResult(classification);
		}

		/// <summary>
		/// Sets the value and then, when the definition implements IRefreshValueOptions, refreshes
		/// its options for this single article.
		/// </summary>
		void OnUpdateResponsibility(Article article, AttributeDefinition def, object value)
		{
			article.SetValue(def, value);
			if (def is IRefreshValueOptions)
			{
				((IRefreshValueOptions)def).RefreshValueOptions(new Article[] { article });
			}
		}

		void SetClassification(ClassificationType classificationType, object guiElement)
		{
			// Opens the single-classification dialog at Read permission and hands the chosen entry
			// to the button through AssignClassification.
			legacyDialog.ClassificationSingle(classificationType, classification => AssignClassification(guiElement, classification), PermissionLevel.Read);
		}

		/// <summary>
		/// When ValidateClassificationValue rejects the value the method returns early, so the
		/// article keeps its old value and no option refresh happens.
		/// </summary>
		void OnUpdateClassificationStatus(Article article, AttributeDefinition def, object value)
		{
			var dbAttribute = def as DbRelationOptionsAttributeDefinition<Article, ClassificationEntry>;
			if (def != null && ValidateClassificationValue(dbAttribute, value) == false)
			{
				return;
			}
			article.SetValue(def, value);
			if (def is IRefreshValueOptions)
			{
				((IRefreshValueOptions)def).RefreshValueOptions(new Article[] { article });
			}
		}

		/// <summary>
		/// Null is accepted outright only when the empty choice is offered; every other value, and
		/// null without the empty choice, must be found in Options.
		/// </summary>
		bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Article, ClassificationEntry> def, object value)
		{
			if (def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
			{
				return true;
			}

			return def.Options.Contains(value);
		}

		/// <summary>
		/// For a given level the filter keeps articles of that level that can be added to a room;
		/// results are sorted ascending by article_func_no.
		/// </summary>
		IList<Article> GetArticleInGroup(ArticleLevel level = null)
		{
			var attributeDefs = ItemBuilder.GetDefaultAttributeDefinitions();
			var filter = level == null ? null : ArticleFilters.ArticlesForArticleLevelFilter(new[] { level }).And(ArticleFilters.ArticleCanAddToRoomFilter);
			var orderBy = new OrderByCollection { new OrderByDescription("article_func_no", OrderByDirection.Ascending) };
			return ItemBuilder.GetItems(attributeDefs, filter, sortDescriptions: orderBy);
		}
	}
}
