/*
 * Builds the list of attributes shown and queried for articles, each placed in a named, localized
 * attribute group, and does all of this in the constructor. It starts from the database mapper's
 * own properties, leaving out price fields for users who can't see prices. It then adds SQL
 * subquery attributes, related mappers with option lists taken from the settings, one join for
 * each classification, status and sub-article category, dynamic specification fields, occurrence
 * sums, composite attributes and level parent ids. CreateFunctionalGroups builds one shared
 * derived table over the article level hierarchy. The four history attributes are kept as
 * properties because a formatted status attribute reads their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.CompositeAttributes;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Infrastructure.Units;

namespace Domain
{
    public class ArticlePropertyMapper : ItemPropertyMapper<Article>
    {
        /// <summary>
        /// The permission is used only to decide whether price fields are excluded. The option-list
        /// lambdas below capture the settings parameter itself and run later, each time options are
        /// requested for a selection of articles.
        /// </summary>
        public ArticlePropertyMapper(IItemPropertyMapperFactory mapperFactory, IArticlePropertyMapperSettings settings, IUserPermission forUserPermission)
            : base(mapperFactory)
        {
            Settings = settings;

            // Without price rights the three price ids are skipped when importing from the
            // database mapper; with them, the empty array excludes nothing.
            var excludedPropertyIds = !forUserPermission.CanSeePrice ? 
                new []{"price", "price_date", "price_comment"} : 
                new string[0];

            // Every database property starts in the general marks group; later steps move some of
            // them, such as RunNo and ClassificationNumber, into other groups.
            AddAllPropertiesFromDbMapper(Languages.Language.Get("LANG_GENERAL_MARKS"), excludedPropertyIds);

            // The group order is given as localized names, so each entry must match the
            // Language.Get text used later when properties are added to that group. Otherwise a
            // group added below will not match its place in this order.
            var groupNames = new[]
            {
                Languages.Language.Get("LANG_GENERAL_MARKS"), Languages.Language.Get("LANG_CONNECTIONS"), Languages.Language.Get("LANG_CLASSIFICATION"), 
                Languages.Language.Get("LANG_STATUS"), Languages.Language.Get("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"),
                Languages.Language.Get("LANG_ARTICLE_SPECIFICATION"), Languages.Language.Get("LANG_OCCURRENCE_SUMS"), Languages.Language.Get("LANG_PICTURES_AND_DOCUMENTS"), 
                Languages.Language.Get("LANG_VARIOUS"), Languages.Language.Get("LANG_ARTICLE_LEVEL"), Languages.Language.Get("LANG_HISTORY")
            };

            SetCustomGroupOrder(groupNames);

            // Concatenates the function number and the name in SQL; for alias "a" the expression
            // is a.article_func_no || ' ' || a.name. It is included in loads by default.
            var numberAndNameAttribute = NewSelectAttribute("number_name",
                    (string o) => o + @".article_func_no || ' ' || " + o + @".name")
                .WithAttributeType(AttributeType.Create(AttributeDataType.Text, visible: AttributeTypeVisibility.AllView))
                .WithLabelConstant("LANG_NUMBER_AND_NAME")
                .AsDefaultIncludedInLoad()
                .Build();

            AddProperty(numberAndNameAttribute, Languages.Language.Get("LANG_GENERAL_MARKS"));


            // The classification number is made visible in all views only when a number-giving
            // classification is configured.
            if (settings.NumberGivingClassification != null)
            {
                OverrideVisibility(GetProperty(a => a.ClassificationNumber), AttributeTypeVisibility.AllView);
            }

            // Uses the stored no column when it is set, and otherwise falls back to the database
            // function get_article_running_number for the article's id.
            AddProperty(
                NewSelectAttribute("running_number", alias => $@"CASE WHEN {alias}.no IS NOT NULL THEN {alias}.no ELSE get_article_running_number({alias}.article_id) END",
                    AttributeDataType.Text, Languages.Language.Get("LANG_RUNNING_NUMBER")),
                Languages.Language.Get("LANG_GENERAL_MARKS")
            );

            // The related mapper must be added before GetRelatedMapper can turn it into an options
            // attribute; the same add-then-get order is used for the other related mappers below.
            AddRelatedMapper(a => a.Responsibility, Languages.Language.Get("LANG_RESPONSIBILITY"))
                .WithAttributeGroupConstant("LANG_CONNECTIONS");
            this.GetRelatedMapper(a => a.Responsibility)
                .AsDynamicValueOptionsAttribute<Article, string>(Languages.Language.Get("LANG_RESPONSIBILITY"),
                    Languages.Language.Get("LANG_CODING"),
                    articles =>
                    {
                        // Options are computed for the current selection. If all selected articles
                        // share one responsibility code, that responsibility is added to the
                        // user's writable ones, then de-duplicated by code and sorted. For
                        // example, articles all coded X while the user may write only Y gives X
                        // and Y. For an empty selection, All is true and a null entry is added.
                        var articlesList = articles.AsList();
                        var firstResponsibility = articlesList.FirstOrDefault()?.Responsibility;
                        if (articlesList.All(i => i.Responsibility?.Code == firstResponsibility?.Code))
                            return settings.WritableResponsibilitiesForCurrentUser.ToList()
                                .AddAndReturnList(firstResponsibility)
                                .DistinctBy(i => i?.Code)
                                .OrderBy(i => i?.Code)
                                .AsList();
                        // When the selected articles have mixed responsibilities, only the ones
                        // the user may write are offered.
                        return settings.WritableResponsibilitiesForCurrentUser.AsList();
                    },
                    r => r.CodeAndName,
                    false
                );

            // Budget options are a fixed list, taken from the settings once at construction and
            // not recomputed for each selection.
            AddRelatedMapper(a => a.BudgetGroup, Languages.Language.Get("LANG_BUDGET"))
                .WithAttributeGroupConstant("LANG_CONNECTIONS");
            this.GetRelatedMapper(a => a.BudgetGroup)
                .AsValueOptionsAttribute(Languages.Language.Get("LANG_BUDGET"),
                    Languages.Language.Get("LANG_CODING"),
                    true,
                    settings.BudgetGroups.AsList(),
                    b => b.CodeAndName
                );

            // Tender group options work like budget groups: a fixed list from the settings,
            // labelled by code and name.
            AddRelatedMapper(a => a.TenderGroup, Languages.Language.Get("LANG_TENDER_GROUP"))
                .WithAttributeGroupConstant("LANG_CONNECTIONS");
            this.GetRelatedMapper(a => a.TenderGroup)
                .AsValueOptionsAttribute(Languages.Language.Get("LANG_TENDER_GROUP"),
                    Languages.Language.Get("LANG_CODING"),
                    true,
                    settings.TenderGroups.ToList(),
                    t => t.CodeAndName
                );
            
            // NKKN groups appear only when the settings enable them, and their options are
            // labelled by code alone.
            if (settings.ShowNkknProperties)
            {
                AddRelatedMapper(a => a.NkknGroup, Languages.Language.Get("LANG_NKKN"))
                    .WithAttributeGroupConstant("LANG_CONNECTIONS");
                this.GetRelatedMapper(a => a.NkknGroup)
                    .AsValueOptionsAttribute(Languages.Language.Get("LANG_NKKN"),
                        Languages.Language.Get("LANG_CODING"),
                        true,
                        settings.NkknGroups.AsList(),
                        nkkn => nkkn.Code
                    );
            }

            // The parent relation itself is hidden; its number, name and BIM id are added one by
            // one below under a parent group.
            AddRelatedMapper(a => a.Parent, Languages.Language.Get("LANG_PARENT"))
                .WithVisibility(PropertyMapperInfoVisibility.NoView);

            var parentAttributeGroup = Languages.Language.Get("LANG_PARENT");
            // The group is overridden on the attribute before it is added, so the attribute and
            // the AddProperty call name the same group.
            var parentNoAttribute = DbMapper.GetProperty(a => a.Parent.Number)
                .OverrideAttributeGroup(parentAttributeGroup);
            AddProperty(parentNoAttribute, parentAttributeGroup);

            var parentNameAttribute = DbMapper.GetProperty(a => a.Parent.Name)
                .OverrideAttributeGroup(parentAttributeGroup);
            AddProperty(parentNameAttribute, parentAttributeGroup);

            var parentBimIdAttribute = DbMapper.GetProperty(a => a.Parent.BimId)
                .OverrideAttributeGroup(parentAttributeGroup);
            AddProperty(parentBimIdAttribute, parentAttributeGroup);

			// Links the default product through ArticleDefaultProductMap keyed by ArticleId. Its
			// options come from settings.GetDefaultProductOptions for the selected articles.
			var defaultProductMap = NewExtraProperty<ArticleDefaultProductMap>();

            AddRelatedMapper((ArticleDefaultProductMap map) => map.Product, defaultProductMap.ForeignKey(x => x.ArticleId), Languages.Language.Get("LANG_DEFAULT_PRODUCT"))
                    .WithAttributeGroupConstant("LANG_CONNECTIONS");
            GetExtraRelatedMapper<ArticleDefaultProduct>(true)
                    .AsDynamicValueOptionsAttribute<Article, string>(Languages.Language.Get("LANG_DEFAULT_PRODUCT"), 
                        Languages.Language.Get("LANG_DEFAULT_PRODUCT"), 
                        articles => settings.GetDefaultProductOptions(articles).AsList(),
                        sys => sys.Label);

            // One helper instance serves both the classification loop and the status loop.
            var classificationSelectAttributesPropertyMapperHelper = new ClassificationSelectAttributesPropertyMapperHelper(settings.ClassificationDepthHelper);
            foreach (var classificationType in settings.ClassificationTypes)
            {
                // Each classification type gets its own join on ArticleClassificationMap, fixed to
                // that type's id, so entries of different types don't mix in one column.
                AddRelatedMapper((ArticleClassificationMap map) => map.ClassificationEntry,
                    NewExtraProperty<ArticleClassificationMap>()
                        .ForeignKey(x => x.ArticleId)
                        .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id),
                    classificationType.Name.ToFormattableOrEmpty())
                    .WithAttributeGroupConstant("LANG_CLASSIFICATION");

                AddPropertiesToGroup(classificationSelectAttributesPropertyMapperHelper.CreateForArticle(classificationType), Languages.Language.Get("LANG_CLASSIFICATION"));
            }
            
            // Prefixes the labels of RunNo and ClassificationNumber with the number-giving
            // classification name. For a type named "Color", the label "Number" becomes "Color:
            // Number". Without such a type the labels are unchanged.
            var numberGivingClassificationTypeName = settings.NumberGivingClassification != null ? settings.NumberGivingClassification.Name + ": " : String.Empty;
            foreach (var attribute in new AttributeDefinition[] { GetProperty(a => a.RunNo), GetProperty(a => a.ClassificationNumber) })
            {
                attribute.OverrideAttributeGroupConstant("LANG_NUMBER");
                attribute.OverrideLabel($"{numberGivingClassificationTypeName}{attribute.Label}");
            }

            // Status types are joined like classification types, but they also get options from
            // settings.GetAvailableClassificationEntries for the selected articles. The extra
            // mapper is fetched by the type id.
            foreach (var classificationType in settings.StatusTypes)
            {
                var classificationTypeJoin = NewExtraProperty<ArticleClassificationMap>().ForeignKey(x => x.ArticleId).AddStaticValue(x => x.ClassificationTypeId, classificationType.Id);
                AddRelatedMapper((ArticleClassificationMap map) => map.ClassificationEntry,
                    classificationTypeJoin,
                    classificationType.Name.ToFormattableOrEmpty())
                    .WithAttributeGroupConstant("LANG_STATUS");

                GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id).AsDynamicValueOptionsAttribute<Article, string>(classificationType.Name.ToFormattableOrEmpty(), 
                        classificationType.IsNumberGiving? Languages.Language.Get("LANG_CODING") : Languages.Language.Get("LANG_STATUS"),
                        articles => settings.GetAvailableClassificationEntries(articles, classificationType).AsList(), 
                        entry => entry.DisplayValue,
                        false
                        );

                AddPropertiesToGroup(classificationSelectAttributesPropertyMapperHelper.CreateForArticle(classificationType), Languages.Language.Get("LANG_STATUS"));
            }

            // The level attributes and the combined full-structure attribute all go into the
            // article level group.
            CreateFunctionalGroups(settings).ForEach(g => AddProperty(g, Languages.Language.Get("LANG_ARTICLE_LEVEL")));

            AddRelatedMapper(a => a.Level, Languages.Language.Get("LANG_GROUP"))
                .WithAttributeGroupConstant("LANG_ARTICLE_LEVEL");

            var otherAttributeGroup = Languages.Language.Get("LANG_VARIOUS");
            // True when the specification note is non-empty; a NULL note is coalesced to '' and so
            // also gives false.
            AddProperty(
                NewSelectAttribute("has_note", (@alias) => $@"(COALESCE({@alias}.spesification_note, '') <> '')", AttributeDataType.BoolYesNo, Languages.Language.Get("LANG_HAS_NOTE")),
                otherAttributeGroup);
            // Counts the sub-article rows that have this article as parent.
            AddProperty(
                NewSelectAttribute("no_sub_articles",
                    (@alias) => $@"(SELECT COUNT(*) FROM article_sub_article sub WHERE sub.parent_id = {@alias}.article_id)", AttributeDataType.Int, Languages.Language.Get("LANG_NUMBER_OF_SUB_ARTICLES")),
                    otherAttributeGroup);

            var picturesAndDocumentsAttributeGroup = Languages.Language.Get("LANG_PICTURES_AND_DOCUMENTS");
            // has_docs only tests whether a file row exists, while no_docs below counts them.
            AddProperty(
                NewSelectAttribute("has_docs",
                    (@alias) => $@"EXISTS(SELECT 1 FROM article_file_map file WHERE file.article_id = {@alias}.article_id LIMIT 1)", AttributeDataType.BoolYesNo, Languages.Language.Get("LANG_HAS_DOCUMENTS")),
                    picturesAndDocumentsAttributeGroup);
            AddProperty(
                NewSelectAttribute("no_docs",
                    (@alias) => $@"(SELECT COUNT(*) FROM article_file_map file WHERE file.article_id = {@alias}.article_id)", AttributeDataType.Int, Languages.Language.Get("LANG_NUMBER_OF_DOCUMENTS")),
                    picturesAndDocumentsAttributeGroup);
            AddProperty(
                NewSelectAttribute("has_images", (@alias) => $@"EXISTS(SELECT 1 FROM article_image img WHERE img.article_id = {@alias}.article_id LIMIT 1)", AttributeDataType.BoolYesNo, Languages.Language.Get("LANG_HAS_IMAGES")),
                picturesAndDocumentsAttributeGroup);

            // Sums gross quantity over the purchase occurrences of the current project. COALESCE
            // gives 0 for articles without occurrences; the following two attributes use net
            // quantity, and gross quantity for occurrences that have a product.
            AddProperty(
                NewSelectAttribute("ao_gross", alias => $"(SELECT COALESCE(SUM(o.quantity), 0) FROM purchase_occurrence_view o WHERE o.project_id = '{settings.Project.Id}' AND o.article_id = {alias}.article_id)", AttributeDataType.Int, Languages.Language.Get("LANG_QUANTITY_GROSS")),
                otherAttributeGroup);
            AddProperty(
                NewSelectAttribute("ao_net", alias => $"(SELECT COALESCE(SUM(o.net_quantity), 0) FROM purchase_occurrence_view o WHERE o.project_id = '{settings.Project.Id}' AND o.article_id = {alias}.article_id)", AttributeDataType.Int, Languages.Language.Get("LANG_QUANTITY_NET")),
                otherAttributeGroup);
            AddProperty(
                NewSelectAttribute("ao_product_gross", alias => $"(SELECT COALESCE(SUM(o.quantity), 0) FROM purchase_occurrence_view o WHERE o.project_id = '{settings.Project.Id}' AND o.article_id = {alias}.article_id AND o.product_id IS NOT NULL)", AttributeDataType.Int, Languages.Language.Get("LANG_OCCURRENCES_WITH_PRODUCT_COUNT")),
                otherAttributeGroup);

            // True when the article has at least one standard room quantity row.
            AddProperty(
                NewSelectAttribute(OccurrencesInTemplatePropertyId,
                    (@alias) => $@"(SELECT COUNT(*) > 0 FROM article_std_room_quantity std_qty WHERE std_qty.article_id = {@alias}.article_id)", AttributeDataType.BoolYesNo, Languages.Language.Get("LANG_STD_OCCURENCES")),
                otherAttributeGroup);
            // True when the article is in a room template or has any occurrence; neither subquery
            // filters on project. It is not included in loads by default.
            AddProperty(
                NewSelectAttribute(OccurrencesInRoomOrTemplatePropertyId,
                        (@alias) => "((SELECT COUNT(*) > 0 FROM article_std_room_quantity std_qty WHERE std_qty.article_id = " + @alias + ".article_id) OR (SELECT COUNT(*) > 0 FROM occurrence occ WHERE occ.article_id = " + @alias + ".article_id))")
                    .WithAttributeType(AttributeDataType.BoolYesNo)
                    .WithLabel(Languages.Language.Get("LANG_ROOM_OCCURRENCE_OR_ROOM_TEMPLATE_OCCURRENCE"))
                    .WithHelpText(Languages.Language.Get("LANG_ITEM_IN_USE_IN_PROJECT"))
                    .AsDefaultIncludedInLoad(false)
                    .Build(),
                otherAttributeGroup);

            var eventHistoryAttributeGroup = Languages.Language.Get("LANG_HISTORY");
            // Created is a plain stored column, read-only and marked as returning.
            CreatedAttribute = NewValueAttribute("created")
                .WithAttributeType(AttributeDataType.DateTimeMinOffsetEverywhere)
                .WithLabelConstant("LANG_CREATED")
                .AsReadOnly()
                .AsReturning()
                .Build();

            // Shows the creator's first and last name when created_by matches a username in users,
            // and the raw created_by value otherwise.
            CreatedByAttribute =
                NewSelectAttribute("created_by_desc", article => "(SELECT COALESCE((SELECT u.first_name || ' ' ||u.last_name FROM users u where username=" + article + ".created_by), " + article + ".created_by))")
                .WithAttributeType(AttributeDataType.Text)
                .WithLabelConstant("LANG_CREATED_BY")
                .AsReturning()
                .Build();

            // Takes the time of the newest log_article row for the article, so it is NULL for an
            // article with no log rows.
            LastChangedAttribute =
                NewSelectAttribute("article_changed", (article) => $@"(SELECT time FROM log_article WHERE article_id = {article}.article_id ORDER BY time DESC LIMIT 1)")
                    .WithAttributeType(AttributeDataType.DateTimeMinOffsetEverywhere)
                    .WithLabelConstant("LANG_CHANGED")
                    .AsReturning()
                    .Build();

            // Takes the user of the newest log row; the LEFT JOIN lets the raw username be shown
            // when no users row matches.
            LastChangedByAttribute =
                NewSelectAttribute("article_changed_by", (article) => $@"(SELECT COALESCE(u.first_name || ' ' ||u.last_name, l.username) FROM log_article l LEFT JOIN users u USING (username) WHERE article_id = {article}.article_id ORDER BY time DESC LIMIT 1)")
                    .WithAttributeType(AttributeDataType.Text)
                    .WithLabelConstant("LANG_CHANGED_BY")
                    .Build();

            AddProperty(CreatedAttribute, eventHistoryAttributeGroup);
            AddProperty(CreatedByAttribute, eventHistoryAttributeGroup);
            AddProperty(LastChangedAttribute, eventHistoryAttributeGroup);
            AddProperty(LastChangedByAttribute, eventHistoryAttributeGroup);

            // The doubled braces survive the interpolation as {0} to {3}, which string.Format then
            // fills with the four history values. The four attributes are passed as the ones this
            // value is computed from.
            var statusModifiedFunctionAttribute = new FunctionAttributeDefinition<Article, string>("status_modified",
                Languages.Language.Get("LANG_STATUS"), 
                (a) => string.Format($"{Languages.Language.GetLang("LANG_CREATED")}: {{0}} {Languages.Language.GetLang("LANG_BY").CultureToLower()}: {{1}} / {Languages.Language.GetLang("LANG_CHANGED")}: {{2}} {Languages.Language.GetLang("LANG_BY").CultureToLower()}: {{3}}",
                    a.GetValue(CreatedAttribute), a.GetValue(CreatedByAttribute), a.GetValue(LastChangedAttribute), a.GetValue(LastChangedByAttribute)),
                new List<DbAttributeDefinition>()
                {
                    CreatedAttribute, CreatedByAttribute, LastChangedAttribute, LastChangedByAttribute
                });

            AddProperty(statusModifiedFunctionAttribute, Languages.Language.Get("LANG_HISTORY"));

            //Sub articles
            foreach (var subArticleCategory in settings.SubArticleCategories)
            {
                // For each sub-article category a hidden relation is added, joined by parent and
                // fixed to the category id. Each database-stored value attribute with a label then
                // becomes a comma-separated list of that column over the category's sub-articles.
                // For category 3 and StringId "name" the id is article_sub_article_3_sub_id_name.
                AddRelatedMapper(
                        (SubArticle map) => map.Sub, 
                        NewExtraProperty<SubArticle>()
                            .ForeignKey(x => x.Parent)
                            .AddStaticValue(x => x.Category, subArticleCategory.Id), 
                        subArticleCategory.Name.ToFormattableOrEmpty())
                    .WithVisibility(PropertyMapperInfoVisibility.NoView);

                foreach (var valueAttribute in DbMapper.ValueAttributes.OfType<DbValueAttributeDefinition>().Where(dbValueAttribute =>
                    dbValueAttribute.AttributeStorageType == AttributeStorageType.Database && !string.IsNullOrEmpty(dbValueAttribute.Label)))
                {
                    var subArticleIndexAttribute = NewSelectAttribute($"article_sub_article_{subArticleCategory.Id}_sub_id_{valueAttribute.StringId}",
                            alias => $@"(SELECT STRING_AGG(sub_a.{valueAttribute.DbAttribName},', ') 
    FROM article_subs subs JOIN article sub_a ON (subs.sub_id=sub_a.article_id) 
    WHERE subs.parent_id={alias}.article_id AND subs.category_id={subArticleCategory.Id})")
                        .WithLabel(valueAttribute)
                        .WithAttributeType(new AttributeType(AttributeDataType.Text))
                        .WithGroupLabel(subArticleCategory.Name.ToFormattableOrEmpty())
                        .Build();
                    AddPropertyToGroup(subArticleIndexAttribute, Languages.Language.Get("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));
                }
            }

            
            // Ids join flag, group, element and field numbers with no separator; for 1, 2, 3 and 4
            // the id is dyn_article_1234.
            var articleDataCache = settings.ArticleSpecificationCache;
            var attributes = ItemPropertyMapperDynamicGuiExtensions.BuildDynamicDataAttributes<Article, ArticleData>(articleDataCache,
                (flag, group) => flag.Name.ToFormattableOrEmpty(),
                "article_id",
                field => $"dyn_article_{field.FlagNo}{field.GroupNo}{field.GroupElementNo}{field.FieldNo}");

            AddPropertiesToGroup(attributes, Languages.Language.Get("LANG_ARTICLE_SPECIFICATION"));

            // Occurrence Sums attributes
            foreach (var flagCache in settings.OccurrenceSpecificationCache.Flags)
                foreach (var groupCache in flagCache.Groups)
                    foreach (var groupElementCache in groupCache.GroupElements)
                        foreach (var field in groupElementCache.Fields)
                        {
                            // Only fields whose unit is a length, weight, number, volume or time
                            // are summed; fields with other units are skipped.
                            var unitType = field.UnitType;

                            if (!(UnitTypeManager.IsOfKind(UnitKind.Length, unitType) || UnitTypeManager.IsOfKind(UnitKind.Weight, unitType) ||
                                  UnitTypeManager.IsOfKind(UnitKind.Number, unitType) || UnitTypeManager.IsOfKind(UnitKind.Volume, unitType) ||
                                  UnitTypeManager.IsOfKind(UnitKind.Time, unitType)
                                ))
                                continue;

                            //This is done as a subquery, because joining with data tables is painfully slow
                            var occurrenceSumAttribute = NewSelectAttribute("sum_occ_" + field.FlagNo + field.GroupNo + field.GroupElementNo + field.FieldNo,
                                    alias => $@"(SELECT SUM(o.quantity*numeric_data)
                                       FROM occurrence_data d JOIN occurrence o USING (occurrence_id)
                                       WHERE {alias}.article_id=o.article_id AND o.project_id='{settings.Project.Id}'
                                        AND flag_no='{field.FlagNo}' AND group_no='{field.GroupNo}' AND group_element_no='{field.GroupElementNo}' AND field_no='{field.FieldNo}')",
                                    AttributeDataType.Decimal,
                                    $"{Languages.Language.Get("LANG_SUM")} - {field.FieldGroupNameWithoutDataTypeInfo}");
                            // Each sum multiplies the occurrence quantity by the field's
                            // numeric_data over the current project's occurrences. It matches
                            // flag, group, element and field number, and its id is built like the
                            // dynamic ids, with a sum_occ_ prefix.
                            AddPropertyToGroup(occurrenceSumAttribute, Languages.Language.Get("LANG_OCCURRENCE_SUMS"));
                        }

            var compositeAttributes = settings.CompositeAttributes;
            // Each composite attribute is added to the group named by its own
            // AttributeGroupFormat.
            CompositeAttributesPropertyMapperHelper<Article>.GetCompositeAttributesToPropertyMapper(compositeAttributes, this, 
                attributeDef => AddProperty(attributeDef, attributeDef.AttributeGroupFormat));

            //Article level depth
            var articleMapper = (ArticleMapper)(object)DbMapper;
            // DbMapper is cast through object to ArticleMapper to reach the level parent ids
            // attribute, which is added to the connections group.
            AddProperty(articleMapper.GetArticleLevelParentIdsAttributeDefinition(), Languages.Language.Get("LANG_CONNECTIONS"));
        }

        /// <summary>
        /// Returns three attributes for each configured level name plus a combined full-structure
        /// attribute, all reading from one derived table called article_group_levels. Levels are
        /// handled in Position order, and each deeper level is joined to the one before it.
        /// </summary>
        private List<AttributeDefinition> CreateFunctionalGroups(IArticlePropertyMapperSettings settings)
        {
            var levelNames = settings.ArticleGroupNames.OrderBy(x => x.Position);

            // Position is 1-based and names the alias afs_N. The first level opens the FROM
            // clause; each later level adds separators and a LEFT JOIN on the previous alias's
            // level_id.
            var position = 0;
            var from = string.Empty;
            var select = string.Empty;
            var join = string.Empty;
            var attributes = new List<DbExternalSelectAttributeDefinition>();
            var nameAndNumberAttributes = new List<(DbExternalSelectAttributeDefinition number, DbExternalSelectAttributeDefinition name)>();
            foreach (var levelName in levelNames)
            {
                position++;
                var tableAlias = $"afs_{position}";
                var nameColumn = tableAlias + "_name";
                var noColumn = tableAlias + "_no";
                const string tableName = "article_func_structure";

                if (position == 1)
                {
                    from = $" {tableName} {tableAlias}";
                }
                else
                {
                    select += ", ";
                    join += " OR ";
                    // For two levels the FROM text is " article_func_structure afs_1 LEFT JOIN
                    // article_func_structure afs_2 ON (afs_1.level_id = afs_2.parent)".
                    from += $" LEFT JOIN {tableName} {tableAlias} ON (afs_{(position - 1)}.level_id = {tableAlias}.parent)";
                }

                select += "TRIM(" + tableAlias + ".no) AS " + noColumn + ", " + 
                          tableAlias + ".name AS " + nameColumn +", " + 
                          tableAlias + ".level_id AS " + tableAlias + "_id";

                // The ON text gets one id test for each level, joined by OR, so an article matches
                // a row whose id at any level equals its level_id.
                join += "article.level_id = article_group_levels." + tableAlias + "_id";

                // The combined attribute coalesces missing parts to '', so a level without a
                // number still gives " - name".
                var bothAttribute = new DbExternalSelectAttributeDefinition($"{levelName.Name} ({Languages.Language.Get("LANG_NO")} - {Languages.Language.Get("LANG_NAME")})",
                    "COALESCE(article_group_levels." + noColumn + ", '') || ' - ' || COALESCE(article_group_levels." + nameColumn + ", '')",
                    tableAlias,
                    new AttributeType(AttributeDataType.Text));
                var numberAttribute = new DbExternalSelectAttributeDefinition($"{levelName.Name} ({Languages.Language.Get("LANG_NO")})",
                    "article_group_levels." + noColumn,
                    noColumn,
                    new AttributeType(AttributeDataType.Text));
                var nameAttribute = new DbExternalSelectAttributeDefinition($"{levelName.Name} ({Languages.Language.Get("LANG_NAME")})",
                    "article_group_levels." + nameColumn,
                    nameColumn,
                    new AttributeType(AttributeDataType.Text));

                attributes.Add(bothAttribute);
                attributes.Add(numberAttribute);
                attributes.Add(nameAttribute);

                nameAndNumberAttributes.Add((numberAttribute, nameAttribute));
            }

            // Only root rows, where afs_1.parent is NULL, start a chain; the derived table is
            // joined to the article through the OR condition built above.
            var fromPart = $"(SELECT {select} FROM {from} WHERE afs_1.parent IS NULL) article_group_levels ON ({join})";
            
            // Every level attribute shares this same FROM part, so they read the same derived
            // table.
            attributes.ForEach(a=>a.FromPart = fromPart);

            // Joins "number - name" for each level that has a number, separated by " / ". Levels
            // 10 Walls and 11 Inner give "10 - Walls / 11 - Inner". DefaultIfEmpty keeps Aggregate
            // from throwing when no level has a number, giving an empty string.
            var fullStructureAttribute = new FunctionAttributeDefinition<Article, string>("article_function_structure_status",
                Languages.Language.Get("LANG_FULL_ARTICLE_LEVEL"),
                article => nameAndNumberAttributes.Where(def => !string.IsNullOrEmpty((string)article.GetValue(def.number)))
                    .Select(def => $"{article.GetValue(def.number)} - {article.GetValue(def.name)}").DefaultIfEmpty(string.Empty).Aggregate((x, y) => x + " / " + y),
                attributes.ToList()
                );

            // Union puts the full-structure attribute after the level attributes and drops equal
            // duplicates.
            return attributes.Union(new List<AttributeDefinition>() {fullStructureAttribute}).ToList();
        }

        /// <summary>
        /// These two ids are public so other code can name the template and in-use attributes
        /// without repeating the strings.
        /// </summary>
        public static readonly string OccurrencesInTemplatePropertyId = "ao_in_template";
        public static readonly string OccurrencesInRoomOrTemplatePropertyId = "item_in_use";

        /// <summary>
        /// The history attributes are set only in the constructor, and status_modified reads their
        /// values through these properties.
        /// </summary>
        public DbAttributeDefinition CreatedAttribute { get; }
        public DbAttributeDefinition CreatedByAttribute { get; }
        public DbAttributeDefinition LastChangedAttribute { get; }
        public DbAttributeDefinition LastChangedByAttribute { get; }
        /// <summary>
        /// The option lambdas use the constructor's settings parameter, not this property, so
        /// setting it later does not change the option lists already built.
        /// </summary>
        public IArticlePropertyMapperSettings Settings { get; set; }
    }
}
