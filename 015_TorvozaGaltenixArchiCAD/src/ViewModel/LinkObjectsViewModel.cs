    /*
     * Links ArchiCAD objects to database articles that are grouped into article levels. It fills
     * in the article-specific parts that LinkViewModelBase asks for: registry keys, configuration
     * builders, filters, the level tree and item lookups. The constructor stores the injected
     * factories and builds the search descriptors once from a legacy article mapper. GetLinkedItem
     * finds the article whose key attribute matches an object's key value. CreateNewDbItem shows a
     * dialog, creates an article and links it at once. The link and unlink hooks update favorites
     * before the base handling runs.
     */
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Desktop.Articles;
    using Desktop.Reports;
    using Desktop.Common;
    using Desktop.Common.AttributeConfiguration;
    using Desktop.Common.Registry;
    using Domain;
    using Domain.Services;
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.ViewModel;
    using Infrastructure;
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Internal;
    using Infrastructure.ORM.Property;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Framework.Commands;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Infrastructure.Syntax;
    using Integration.Concepts;
    using Integration.Concepts.Configurations;
    using Integration.Concepts.Model;
    using Integration.Concepts.Syncing;
    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.ArchiCAD.Classes;
    using Torvoza.Galtenix.View;
    using Torvoza.Galtenix.Classes;
    using Article = Domain.Article;
    using ArticleLevel = Domain.ArticleLevel;
    using DbFilter = Infrastructure.ORM.DbFilter;
    using Torvoza.Galtenix.Library;
    using Torvoza.Galtenix.ORM;
    using Torvoza.Galtenix.ViewModel;
    using Frontend.Controls.WPF.Lists;
    using Torvoza.Galtenix.ArchiCAD._Services;
    using Frontend.WPF.Dialogs;

    namespace Torvoza.Galtenix.ArchiCAD.ViewModel
    {
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
        /// <summary>
        /// Objects are the external side and articles the database side. Articles are browsed
        /// through the article-level tree.
        /// </summary>
        public sealed class LinkObjectsViewModel : LinkViewModelBase<ACObjectItem, Article, ArticleLevel>
        {
            #region Fields
            /// <summary>
            /// Used only to pass to the new-article dialog in CreateNewDbItem.
            /// </summary>
            private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
            /// <summary>
            /// Builds article loaders and creators. Each use is created for the current
            /// configuration's Galtenix key attribute.
            /// </summary>
            private readonly PlannedArticleStorageProxyFactory articleBuilderFactory;
            /// <summary>
            /// Gives the article property definitions used for the default list columns and the
            /// search attributes.
            /// </summary>
            private readonly IItemPropertyMapper<Article> mapper;
            private readonly FavoriteService favoriteService;
            private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
            private readonly IListExporter listExporter;

            /// <summary>
            /// These three stay null until first read, then are cached by the matching properties
            /// below.
            /// </summary>
            private IAttributeConfigurationBuilderWrite configBuilderWrite;
            private IAttributeConfigurationBuilderRead configBuilderRead;
            private IConfigurationAttributeDefinitionManager configAttributeManager;
            #endregion

            #region Constructors/Destructors
            public LinkObjectsViewModel(Mediator scope,
                IArchiCADContextProxy acContext,
                ICanExecuteInTransaction acTransaction,
                IAcExternalArticleAttributeManager attributeManager,
                IModelMethodsProvider<ACObjectItem> modelAgent,
                Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
                Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
                IObjectUnlinkingService unlinkingService,
                Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
                PlannedArticleStorageProxyFactory articleBuilderFactory,
                FavoriteService favoriteService,
                IItemPropertyMapperFactory itemPropertyMapperFactory,
                IListExporter listExporter
                )
                : base(scope, acContext, acTransaction, attributeManager, articleColumnBuilderFactory, unlinkingService,
                    configEditorViewModelFactory, modelAgent)
            {
                this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
                this.articleBuilderFactory = articleBuilderFactory;
                this.favoriteService = favoriteService;
                this.itemPropertyMapperFactory = itemPropertyMapperFactory;
                this.listExporter = listExporter;
#pragma warning disable 618
                // This must run before BuildSearchAttributes on the next line, which reads mapper.
                // Swapping the two lines would dereference a null field.
                mapper = LegacyItemPropertyMapperFactory.Create<Article>();
#pragma warning restore 618
                // SearcheableAttributes has only a getter, so it can be set only here and is built
                // once per instance.
                SearcheableAttributes = this.BuildSearchAttributes();
            }
            #endregion

            #region Frontend
            public override string DialogTitle => string.Empty;
            public override bool IsWriteToGaltenixExpected => false;
            public override bool ShowHideLinkedGaltenixItems => true;
            public override bool UserHasGaltenixWriteAccess
            {
                get
                {
                    // Write access is granted only when equipment rights equal Write exactly.
                    // Every other permission level returns false.
                    return ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == PermissionLevel.Write;
                }
            }

            public override List<IAttributeDescriptor> SearcheableAttributes { get; }
            #endregion
            #region ModelBase
            protected override string RegKeyGridListSaver => "LinkArticleWindow";

            /// <summary>
            /// The "archicad-addon-" prefix keeps the add-in's saved filter, level and flags apart
            /// from the unprefixed registry entries.
            /// </summary>
            protected override Registry.IKey RegKeyDbItemsFilterAttribute => Registry.Key.GaltenixArticleFilterField.WithPrefix("archicad-addon-");
            protected override Registry.IKey RegKeyDbItemsFilterValue => Registry.Key.GaltenixArticleFilter.WithPrefix("archicad-addon-");
            protected override Registry.IKey RegKeySelectedLevel => Registry.Key.GaltenixLinkArticleLastLevel.WithPrefix("archicad-addon-");
            protected override Registry.IKey RegKeyUpdateDbItemFlag => Registry.Key.UpdateArticleWhenLink.WithPrefix("archicad-addon-");
            protected override Registry.IKey RegKeyHideLinkedGaltenixItemsFlag => Registry.Key.HideLinkedGaltenixItems.WithPrefix("archicad-addon-");

            /// <summary>
            /// Both builders are created on first access and then reused. Each pulls in
            /// ConfigurationAttributeManager, which is itself created lazily.
            /// </summary>
            protected override IAttributeConfigurationBuilderWrite ConfigurationBuilderWrite => configBuilderWrite ?? (configBuilderWrite = ObjectAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance, ConfigurationAttributeManager));
            protected override IAttributeConfigurationBuilderRead ConfigurationBuilderRead => configBuilderRead ?? (configBuilderRead = ObjectAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance, ConfigurationAttributeManager));
            /// <summary>
            /// When linked items are hidden, only linkable objects are requested. Otherwise all
            /// objects are requested.
            /// </summary>
            protected override IConvertible OptionGetAllExternalItems => HideLinkedGaltenixItems ? GetObjectsOption.LinkableItems : GetObjectsOption.All;
            protected override string ExternalItemName => "Object(s)";
            protected override string DbItemName => "Item";
            protected override string ConfigEditorTitle => "Item <-> Object configuration";
            /// <summary>
            /// Allows one article to be linked to several ArchiCAD objects.
            /// </summary>
            protected override bool IsOneToManyLinkAllowed => true;


            /// <summary>
            /// Each access builds a new dictionary that maps the number, name and responsibility
            /// code columns to their widths.
            /// </summary>
            protected override Dictionary<AttributeDefinition, int?> DefaultItemListColumns
            {
                get
                {
                    return new Dictionary<AttributeDefinition, int?>()
                    {
                        { mapper.GetProperty<string>(x => x.Number), 80 },
                        { mapper.GetProperty<string>(x => x.Name), 120 },
                        { mapper.GetProperty<string>(x => x.Responsibility.Code), 60 }
                    };
                }
            }
            /// <summary>
            /// Keeps only articles whose to_be_drawn column is TRUE.
            /// </summary>
            protected override DbFilter ToBeModeledItemsFilter => new DbFilter("article.to_be_drawn = TRUE");
            protected override IConfigurationAttributeDefinitionManager ConfigurationAttributeManager => configAttributeManager ?? (configAttributeManager = new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator()));

            protected override DbFilter GetDbItemFilterByLevelQuery(ArticleLevel articleLevel)
            {
                // Wraps the single level in a list because the article filter takes a collection
                // of levels.
                return ArticleFilters.ArticlesForArticleLevelFilter(new List<ArticleLevel>() { articleLevel });
            }
            protected override ACSyncManager<ACObjectItem, Article> GetNewSyncManager(IAttributeConfigurationExtended currentConfig)
            {
                return new ACSyncManager<ACObjectItem, Article>(currentConfig);
            }
            protected override string GetCurrentLinkInformation(Article dbItem)
            {
                // For example, number "A12" and name "Door" give "A12-Door". A null article gives
                // an empty string.
                return dbItem == null ? string.Empty : $"{dbItem.Number}-{dbItem.Name}";
            }
            protected override Article GetLinkedItem(ACObjectItem externalItem)
            {
                // A fresh builder is made on every call. Its SQL executer is set to throw on
                // errors rather than return quietly.
                var dbItemBuilder = new DbItemBuilderFactory(
                    new SqlExecuter(ErrorHandling.Throw),
                    ProjectBase.CurrentInstance,
                    DbItemMapperFactory.Instance).Get<Article>();


                var galtenixAtt = SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition;
                var value = externalItem
                    .GetElementValue(SelectedAttributeConfiguration.ExternalAttributeKeyDefinition).Value;
                // If the object's key value cannot be stored in the Galtenix key attribute, no
                // query runs and null is returned.
                if (!((AttributeDefinition)galtenixAtt).CanAssignData(value, out _)) return null;

                // Filters on key equality and loads every Galtenix database attribute of the
                // selected configuration. OnlyOrDefault then reduces the result to at most one
                // article.
                var dbFilterAttribute = new DbFilterAttribute(galtenixAtt, "=", value);
                var dbAttributes = new ReadOnlyCollection<DbAttributeDefinition>(SelectedAttributeConfiguration.AllGaltenixDbAttributes.ToList());
                return dbItemBuilder.GetItems(dbAttributes, new DbFilter(dbFilterAttribute)).OnlyOrDefault();
            }

            protected override void CreateNewDbItem()
            {
                // The classification tree is hidden and the dialog has a fixed 500 by 170 size. If
                // the dialog is cancelled, nothing is created.
                var dialogVm = new NewArticleViewModel(new DbItemMapperBuilder<ArticleLevel>(),
                        new DefaultClassificationTreeWidgetBoldManager(),
                        classificationEntryColumnBuilderFactory,
                        itemPropertyMapperFactory,
                        listExporter,
                        false
                    ) { TreeVisibility = Visibility.Collapsed };
                var dialog = new NewArticleView { Width = 500, Height = 170 };
                DialogHelper.ShowDialog(dialog, dialogVm, false);
                if (!dialogVm.DialogResult) return;

                // Creates the article under the selected level with the chosen responsibility and
                // both number-giving classifications. The callback selects the new article and
                // links the current external items before it reports OK. The last lambda reads the
                // first external item's label, so at least one external item is needed, because
                // First throws on an empty sequence.
                var result = this.articleBuilderFactory
                    .Create(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition)
                    .NewArticle(((IDbLevelItemViewModel)SelectedLevel).Id, dialogVm.SelectedResponsibility, new[]
                        {
                            dialogVm.SelectedItemNumberGivingClassification, dialogVm.SelectedSystemNumberGivingClassification
                        },
                        article =>
                        {
                            SelectedDbItem = article;
                            LinkExternalItem(true);
                            return Result<Article>.OK(article);
                        },
                        () => ExternalItems.First().Label);
                // SelectedDbItem is set again to the returned article only when the result carries
                // a value.
                if (!result.HasValue) return;
                SelectedDbItem = result.Value;
            }

            protected override void OnLinkedToExternalItem(LinkedItemBase<IExternalItem, IParametricItem> linkedItem)
            {
                // If the selection is not an Article, article is null and the favorite handling is
                // skipped.
                var article = SelectedDbItem as Article;
                var firstExternal = ExternalItems.FirstOrDefault();

                // Any existing favorite for the article is removed first, with an empty
                // continuation, before a new one may be created.
                if (article != null && favoriteService.CanDeleteFavoriteFor(article))
                {
                    favoriteService.DeleteFavoriteFor(article, () => { });
                }

                // The new favorite ties the article to the first external item. The base link
                // handling runs in the creation callback, so it follows the favorite being
                // created.
                if (article != null && firstExternal != null && favoriteService.CanCreateFavoriteFor(article, firstExternal))
                {
                    favoriteService.CreateFavoriteFor(article, firstExternal, _ => base.OnLinkedToExternalItem(linkedItem));
                    // Returning here stops the base handler from running a second time. It already
                    // runs inside the callback.
                    return;
                }
                base.OnLinkedToExternalItem(linkedItem);
            }

            protected override void OnUnlinked(IEnumerable<ACObjectItem> externalItems, Article dbItem)
            {
                // The base unlink handling is moved into the delete callback, so it runs only
                // after the favorite is removed. Without a favorite it runs directly below.
                if (favoriteService.CanDeleteFavoriteFor(dbItem))
                {
                    favoriteService.DeleteFavoriteFor(dbItem, () => base.OnUnlinked(externalItems, dbItem));
                    return;
                }
                base.OnUnlinked(externalItems, dbItem);
            }

            protected override IEnumerable<Article> GetItemsByFilter(IEnumerable<DbAttributeDefinition> atts, DbFilter dbFilter)
            {
                // Builds a loader for the requested attributes and the current key attribute, then
                // loads the articles that match the filter.
                return this.articleBuilderFactory
                    .Create(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition, atts)
                    .LoadBy(dbFilter);
            }

            protected override IEnumerable<ArticleLevel> GetLevels()
            {
                // Supplies the levels from which the base class builds the level tree by id and
                // parent id.
                return DbLevelItemBuilder.Get();
            }

            protected override int GetLevelItemId(ArticleLevel item)
            {
                return item.Id;
            }

            protected override int GetLevelItemParentId(ArticleLevel item)
            {
                // A level without a ParentId is reported with parent id 0.
                return item.ParentId ?? 0;
            }

            protected override string GetLevelItemLabel(ArticleLevel item)
            {
                // For example, number "1.2" and name "Walls" give "1.2 - Walls".
                return item.Number + " - " + item.Name;
            }
            #endregion

            #region Helper
            /// <summary>
            /// Six string article properties become search descriptors, in this order, through a
            /// descriptor builder over the same mapper.
            /// </summary>
            private List<IAttributeDescriptor> BuildSearchAttributes()
            {
                var attributes = new List<AttributeDefinition>
                {
                    mapper.GetProperty<string>(a => a.Number),
                    mapper.GetProperty<string>(a => a.Name),
                    mapper.GetProperty<string>(a => a.BimId),
                    mapper.GetProperty<string>(a => a.ClassificationNumber),
                    mapper.GetProperty<string>(a => a.PriceReference),
                    mapper.GetProperty<string>(a => a.Note)
                };

                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper);

                return attributes
                    .Select(a => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(a))
                    .ToList();
            }
            #endregion
        }
    }
