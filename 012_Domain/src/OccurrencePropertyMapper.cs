/*
 * Builds the catalogue of displayable and filterable attributes for occurrences, grouped under
 * localized group labels, in a single constructor pass. Plain database columns, related entities,
 * per-classification and per-status relations, permission-gated connection and purchase groups,
 * dynamic data fields, and many SQL subselect columns keyed by the outer query's table alias are
 * all registered in turn. Option lists for related fields come either from a list fixed at
 * construction or from a lambda over the currently selected occurrences, evaluated through the
 * settings object. Expression-bodied properties at the end produce the history and system
 * subselect definitions; each access builds a new definition.
 */
using System;
using System.Linq;
using Domain.CompositeAttributes;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Infrastructure.Extensions;
using Languages;

namespace Domain
{
    /// <summary>
    /// Mapper for Occurrence items; every attribute is registered in the constructor, and the
    /// public attribute properties expose definitions that the constructor itself also adds to
    /// groups.
    /// </summary>
    public class OccurrencePropertyMapper : ItemPropertyMapper<Occurrence>, IOccurrencePropertyMapper
    {
        /// <summary>
        /// Shared subquery where {0} is the occurrence table alias. It unions the start time and
        /// user of the current version (the one with no next_version) with the newest
        /// log_occurrence_data row, then keeps the later of the two. Example: version started 10:00
        /// by one user, last log entry 11:30 by another, so the 11:30 row and its user win. With
        /// neither row present, the outer selects yield NULL.
        /// </summary>
        private const string LastUpdatedQuery = "(SELECT * FROM ((SELECT ov.version_start as time, username FROM occurrence_version ov WHERE ov.occurrence_id = {0}.occurrence_id AND ov.next_version IS NULL) UNION ALL (SELECT time, username FROM log_occurrence_data ld WHERE ld.occurrence_id={0}.occurrence_id ORDER BY time DESC LIMIT 1)) as foo ORDER BY time DESC LIMIT 1)";

        /// <summary>
        /// Registration order is significant: each GetRelatedMapper or GetExtraRelatedMapper call
        /// fetches the mapper added just before it, so an options attribute must follow its
        /// AddRelatedMapper call.
        /// </summary>
        public OccurrencePropertyMapper(
            IItemPropertyMapperFactory mapperFactory,
            IUserPermission forUserPermission,
            IOccurrencePropertyMapperSettings settings
            ) : base(mapperFactory)
        {
            // The option lambdas below capture the settings parameter, not this property, so
            // assigning Settings later does not change the option lists already registered.
            Settings = settings;

            // default properties
            var tenderKeys = !forUserPermission.TenderRights.HasReadPermission()
                ? new[] {"tender_quantity", "tender_quantity_option", "agreement_quantity", "agreement_quantity_option", "ordered_quantity", "addition_order_quantity", "received_quantity"}
                : new string[]{};

            // The key list is non-empty exactly when tender read permission is missing, matching
            // the purchase group further down, which is only added when that permission exists.
            AddAllPropertiesFromDbMapper(Languages.Language.Get("LANG_GENERAL_MARKS"), tenderKeys);

            //Occurrence - Owner
            AddRelatedMapper(x => x.Owner, Languages.Language.Get("LANG_OWNER")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
            // Owner choices are handed over as a list once, at construction, rather than computed
            // per selection like the dynamic options below.
            this.GetRelatedMapper(x => x.Owner).AsValueOptionsAttribute(Languages.Language.Get("LANG_OWNER"), Languages.Language.Get("LANG_OCCURRENCE"), true,
                settings.OccurrenceOwners.AsList(), owner => owner.Name);

            //Occurrence - Priority
            AddRelatedMapper(x => x.Priority, Languages.Language.Get("LANG_PRIORITY")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
            // Priority options, like owners, are built once from settings and labelled by
            // PriorityDescription.
            this.GetRelatedMapper(x => x.Priority).AsValueOptionsAttribute(Languages.Language.Get("LANG_PRIORITY"), Languages.Language.Get("LANG_OCCURRENCE"), false,
                settings.OccurrencePriorities.AsList(), priority => priority.PriorityDescription);

            //Occurrence - Product
            AddRelatedMapper(x => x.Product, Languages.Language.Get("LANG_PRODUCT")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
            // Product choices depend on the selected occurrences and are recomputed through
            // settings for each selection.
            this.GetRelatedMapper(x => x.Product).AsDynamicValueOptionsAttribute<Occurrence, string>(Languages.Language.Get("LANG_PRODUCT"), Languages.Language.Get("LANG_OCCURRENCE"),
                occ => settings.GetProductsForOccurrences(occ).AsList(),
                product => product.NumberAndName
                , true // Added setter because LinkedValue ProductNumber-attribute needs it. Doesn't make attribute publicly writable in Occurrence Connections group.
                );

            //Occurrence - ClassificationEntry
            var helper = new ClassificationSelectAttributesPropertyMapperHelper(settings.ClassificationDepthHelper);
            // One classification column per configured type; the single helper created above is
            // reused for every type here and again for status types.
            foreach (var classificationType in settings.ClassificationTypes)
            {
                // Joins OccurrenceClassificationMap on the occurrence id with the type id pinned
                // as a static value, so each type gets its own relation even though all share one
                // map table.
                var relation = NewExtraProperty<OccurrenceClassificationMap>()
                    .ForeignKey(x => x.OccurrenceId)
                    .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id);

                // Labelled by the classification type's own name and placed in the classifications
                // group.
                AddRelatedMapper<ClassificationEntry, OccurrenceClassificationMap>(x => x.ClassificationEntry, relation, classificationType.Name.ToFormattableOrEmpty())
                    .WithAttributeGroupConstant("LANG_CLASSIFICATIONS");

                // Adds the helper's extra select attributes for this type to the same
                // classifications group.
                AddPropertiesToGroup(helper.CreateForOccurrence(classificationType), Languages.Language.Get("LANG_CLASSIFICATIONS"));
            }

            //Occurrence - Room
            AddRelatedMapper(x => x.Room, Languages.Language.Get("LANG_ROOM")).WithNeverIncludeGroupPrefix(true).WithAttributeGroupConstant("LANG_CONNECTIONS");

            //Occurrence - Responsibility
            AddRelatedMapper(x => x.Responsibility, Languages.Language.Get("LANG_RESPONSIBILITY")).WithAttributeGroupConstant("LANG_CONNECTIONS");
            // Responsibility options: the user's writable responsibilities, plus the current one
            // when the whole selection agrees on it, so an existing value the user cannot write
            // still appears. Example: writable A and C, every selected occurrence resolves to B,
            // giving A, B, C; if one resolves to B and another to C, only A and C are offered.
            this.GetRelatedMapper(x => x.Responsibility).AsDynamicValueOptionsAttribute<Occurrence, string>(Languages.Language.Empty, Languages.Language.Get("LANG_CODING"),
                occurrences =>
                {
                    // The selection is enumerated once into a list because it is read again by
                    // FirstOrDefault and All.
                    var occ = occurrences.AsList();
                    Responsibility firstresponsibility;
                    // An empty selection leaves first null, which skips the merge and returns the
                    // writable list alone.
                    var first = occ.FirstOrDefault();
                    // The effective responsibility is the occurrence's own, falling back to its
                    // article's.
                    firstresponsibility = first?.Responsibility ?? first?.Article?.Responsibility;
                    // Uniformity compares codes, not object identity, so separate instances with
                    // the same code count as equal.
                    bool IsUniform(Occurrence i) => (i?.Responsibility ?? i?.Article?.Responsibility)?.Code == firstresponsibility?.Code;
                    if (first != null
                        && occ.All(IsUniform))
                    {
                        // After merging, entries are reduced to one per code and ordered by code,
                        // so an already writable current responsibility is not listed twice.
                        return settings.WritableResponsibilitiesForCurrentUser.ToList()
                            .AddAndReturnList(firstresponsibility)
                            .DistinctBy(i=>i?.Code)
                            .OrderBy(i=>i?.Code)
                            .AsList();
                    }
                    // Mixed or empty selections fall back to exactly what the current user may
                    // write.
                    return settings.WritableResponsibilitiesForCurrentUser.AsList();
                }, resp => resp.CodeAndName, false);

            // Occurrence - Article
            AddRelatedMapper(x => x.Article, Languages.Language.Get("LANG_ARTICLE")).WithNeverIncludeGroupPrefix(true).WithAttributeGroupConstant("LANG_CONNECTIONS");

            //Occurrence - PrimarySystem
            if (forUserPermission.SystemRights.HasReadPermission())
            {
                // System attributes are only registered when the user has read permission on
                // systems; each list shows entries as number and name, or name alone when the
                // number is empty, separated by newlines.
                AddProperty(GetSystemComponentsAttribute, Languages.Language.Get("LANG_CONNECTIONS"));

                // Lists the systems that include this occurrence through system_occurrence_map, in
                // the same display format.
                AddProperty(GetSystemMembershipAttribute, Languages.Language.Get("LANG_CONNECTIONS"));

                // Primary system relation via PrimarySystemOccurrenceMap keyed on the occurrence
                // id; unlike the classification relations it pins no static value.
                AddRelatedMapper(map => map.System,
                    NewExtraProperty<PrimarySystemOccurrenceMap>()
                        .ForeignKey(x => x.OccurrenceId),
                    Languages.Language.Get("LANG_PRIMARY_SYSTEM"))
                        .WithAttributeGroupConstant("LANG_CONNECTIONS");

                // Options are computed from the selection through settings and labelled by Label;
                // the final true matches the setter flag described for Product.
                GetExtraRelatedMapper<PrimarySystem>(true)
                    .AsDynamicValueOptionsAttribute<Occurrence, string>(Languages.Language.Get("LANG_PRIMARY_SYSTEM"), Languages.Language.Get("LANG_CONNECTIONS"),
                    occ => settings.GetPrimarySystemOptionsForOccurrences(occ).AsList(),
                    sys => sys.Label, true);
            }

            //Occurrence - EquipmentListType
            AddRelatedMapper(x => x.EquipmentListType, Languages.Language.Get("LANG_EQUIPMENT_LIST")).WithAttributeGroupConstant("LANG_CONNECTIONS");

            //Occurrence - EquipmentListCategory
            AddRelatedMapper(x => x.EquipmentListCategory, Languages.Language.Get("LANG_EQUIPMENT_CATEGORY")).WithAttributeGroupConstant("LANG_CONNECTIONS");

            //Occurrence - Occurrence
            AddRelatedMapper(x => x.ParentOccurrence, Languages.Language.Get("LANG_PARENT_ARTICLE")).WithAttributeGroupConstant("LANG_CONNECTIONS");

            //Occurrence - Status type
            foreach (var classificationType in settings.StatusTypes)
            {
                // Same relation shape as classifications, but for status types, and followed by a
                // per-selection options list.
                var statusRelation = NewExtraProperty<OccurrenceClassificationMap>()
                    .ForeignKey(x => x.OccurrenceId)
                    .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id);

                // Each status type becomes its own column under the statuses group, labelled by
                // the type name.
                AddRelatedMapper
                    <ClassificationEntry, OccurrenceClassificationMap>
                    (map => map.ClassificationEntry, statusRelation, classificationType.Name.ToFormattableOrEmpty())
                    .WithAttributeGroupConstant("LANG_STATUSES");

                // Fetched by the same type id that the relation pins as its static value; choices
                // come from settings for this type and the selected occurrences.
                GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id)
                    .AsDynamicValueOptionsAttribute<Occurrence, string>(classificationType.Name.ToFormattableOrEmpty(), Languages.Language.Get("LANG_STATUS"),
                    occurrences => settings.GetAvailableClassificationEntries(occurrences.AsList(), classificationType).AsList(),
                    entry => entry.DisplayValue, false);

                // Helper attributes for the status type go into the statuses group, not the
                // classifications group.
                AddPropertiesToGroup(helper.CreateForOccurrence(classificationType), Languages.Language.Get("LANG_STATUSES"));
            }

            // Occurrence - Agreement, Order and Tender
            if (forUserPermission.TenderRights.HasReadPermission())
            {
                // Purchase relations exist only for users with tender read permission.
                AddRelatedMapper(x => x.Agreement, Languages.Language.Get("LANG_AGREEMENT")).WithAttributeGroupConstant("LANG_PURCHASE");
                // Order relation, same permission and group as agreement.
                AddRelatedMapper(x => x.Order, Languages.Language.Get("LANG_ORDER")).WithAttributeGroupConstant("LANG_PURCHASE");
                // Tender relation, same permission and group.
                AddRelatedMapper(x => x.Tender, Languages.Language.Get("LANG_TENDER")).WithAttributeGroupConstant("LANG_PURCHASE");
            }

            //Occurrence - Custom stuff
            var roomEquipmentTypeMapper = DbMapper.GetProperty(o => o.RoomEquipmentType.EquipmentStatusText);

            // Equipment status text is reached through the RoomEquipmentType path and shown with
            // the general marks.
            AddProperty(roomEquipmentTypeMapper, Languages.Language.Get("LANG_GENERAL_MARKS"));

            // The created values read the first version (prev_version IS NULL); the updated values
            // use LastUpdatedQuery. Each getter call builds a new definition.
            AddProperty(CreatedByEmailProperty, Languages.Language.Get("LANG_HISTORY"));
            // Creation date of the occurrence's first version.
            AddProperty(CreatedProperty, Languages.Language.Get("LANG_HISTORY"));
            // Creator's first and last name joined with a space.
            AddProperty(CreatedByProperty, Languages.Language.Get("LANG_HISTORY"));
            // Email of whoever made the latest version or log entry.
            AddProperty(UpdatedByEmailProperty, Languages.Language.Get("LANG_HISTORY"));
            // Time of that latest version or log entry.
            AddProperty(UpdatedProperty, Languages.Language.Get("LANG_HISTORY"));
            // Full name of that latest editor.
            AddProperty(UpdatedByProperty, Languages.Language.Get("LANG_HISTORY"));

            // Occurrence - Dynamic properties
            var windowCache = settings.ArticleInstanceWindowCache;
            // Children are sorted before BuildDynamicDataAttributes reads the cache.
            windowCache.SortChildren();

            // Dynamic fields are stored in OccurrenceData rows joined on occurrence_id; each field
            // is labelled by its flag name and added to the group format it carries.
            var attributes = windowCache.BuildDynamicDataAttributes<Occurrence, OccurrenceData>((flag, group) => flag.Name.ToFormattableOrEmpty(), "occurrence_id");
            foreach (var attribute in attributes)
                AddPropertyToGroup(attribute, attribute.AttributeGroupFormat);

            // Article functionno of parent Occurrence. 
            var parentArticleFuncNo = NewSelectAttribute("sub_item_to_parent_func_no",
                alias => $"(select p.article_func_no from article p join occurrence p_occ on (p_occ.article_id = p.article_id) where p_occ.occurrence_id = {alias}.parent_occurrence_id)",
                AttributeDataType.String, "Sub Item To".NonTranslated());

            // Original Article functionno of Occurrence. Used to abort current sub-article if orignal article does not match current article.
            var originalArticleFuncNo = NewSelectAttribute("original_article_func_no",
                alias =>
                    $"CASE WHEN {alias}.source <> 'u' AND get_original_article_id({alias}.occurrence_id) <> {alias}.article_id THEN (SELECT article_func_no FROM article WHERE article_id=get_original_article_id({alias}.occurrence_id)) ELSE NULL END",
                AttributeDataType.String, "Original Item Number".NonTranslated());

            // Count of sub-articls of Article.
            var subArticleCount = NewSelectAttribute("sub_item_count",
                alias => $"(SELECT count(asa.parent_id) FROM article_sub_article asa WHERE asa.parent_id = {alias}.article_id)",
                AttributeDataType.Integer, "Sub Item Count".NonTranslated());

            // The three attributes above and this one are never added to a group; they exist only
            // as inputs to the status attribute. Original Item Number is NULL unless the source is
            // not 'u' and the original article differs. Example: current article 5, original 3,
            // source other than 'u', giving article 3's number.
            var occurrenceChangeStatus = NewSelectAttribute("occurrence_change_status",
                alias => $"(SELECT * FROM get_occurrence_change_status({alias}.occurrence_id))",
                AttributeDataType.Integer, "Occurrence Change Status".NonTranslated());

            // Status is computed in code by GetStatus. Listing the four select attributes as
            // dependencies makes their values available on the row it reads; BindTo ties the
            // result to Occurrence.Status.
            StatusAttribute = new FunctionAttributeDefinition<Occurrence, string>("status_text", Languages.Language.Get("LANG_STATUS"), o =>
                    o.GetStatus(parentArticleFuncNo, subArticleCount, originalArticleFuncNo, occurrenceChangeStatus), new[]
                    {
                        parentArticleFuncNo, subArticleCount, originalArticleFuncNo, occurrenceChangeStatus
                    })
                .BindTo(o => o.Status);

            // The computed status is exposed with the general marks.
            AddProperty(StatusAttribute, Languages.Language.Get("LANG_GENERAL_MARKS"));

            // Uses the occurrence's own name and falls back to the article's name
            NameOrItemNameAttribute =
                new FunctionAttributeDefinition<Occurrence, string>("name_or_item_name", Languages.Language.Get("LANG_ITEM_NAME_OR_NAME"), o => o.GetValue(DbMapper.GetProperty(x => x.Name)) as string ?? o.GetValue(DbMapper.GetProperty(x => x.Article.Name)) as string,
                    new []{ DbMapper.GetProperty(x => x.Name), DbMapper.GetProperty(x => x.Article.Name)});
            // Both name columns are declared as dependencies so either can be read. The fallback
            // only applies when the name is not a string, for example null; an empty name stays
            // empty and does not fall back to the article name.
            AddProperty(NameOrItemNameAttribute, Languages.Language.Get("LANG_GENERAL_MARKS"));

            // For each sub-article category: a relation to the child occurrence, a
            // swappable-article options list, and one aggregated column per labelled physical
            // article field plus number and id columns.
            foreach (var subArticleCategory in settings.SubArticleCategories)
            {
                // Self-relation on Occurrence: children point to this occurrence through
                // parent_occurrence_id, built as an integer attribute, and are filtered to the
                // category by its id.
                var subArticleCategoryOccurrenceRelation = NewExtraProperty< Occurrence>()
                    .ForeignKey(new DbValueAttributeDefinitionBuilder<Occurrence>("parent_occurrence_id")
                        .WithAttributeType(new AttributeType(AttributeDataType.IntegerNumber)).Build())
                     .AddStaticValue(x=>x.SubArticleCategory, subArticleCategory.Id);

                // The child's article is exposed under the category name with Extended visibility
                // only.
                AddRelatedMapper(map=>map.Article, subArticleCategoryOccurrenceRelation, subArticleCategory.Name.ToFormattableOrEmpty())
                    .WithVisibility(PropertyMapperInfoVisibility.Extended);

                // Keyed by the category id used as the static value above; choices are the
                // articles settings allows swapping in for the selection.
                GetExtraRelatedMapper<Article>(subArticleCategory.Id).AsDynamicValueOptionsAttribute<Occurrence, string>(subArticleCategory.Name.ToFormattableOrEmpty(), Languages.Language.Get("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"), occurrences =>
                        settings.GetSwappableArticleForOccurrences(occurrences, subArticleCategory).AsList(),
                        a => a.Label, false);

                //Occurrence - Fields On Sub Articles
                foreach (var valueAttribute in DbItemMapperFactory.Instance.Get<Article>()
                        .ValueAttributes.OfType<DbValueAttributeDefinition>()
                        .Where(att => att.AttributeStorageType == AttributeStorageType.Physical
                                    && !string.IsNullOrEmpty(att.Label)))
                {
                    // For category 4 and field StringId name, the id is
                    // article_sub_article_4_sub_id_name. Sub-items with values A and B give "A,
                    // B"; with no sub-items, string_agg returns NULL. The article value attributes
                    // are fetched again for every category.
                    var subArticlecategoryToSubidAttribute = NewSelectAttribute($"article_sub_article_{subArticleCategory.Id}_sub_id_{valueAttribute.StringId}", alias => $"(SELECT string_agg(sub_a.{valueAttribute.DbAttribName},', ') FROM occurrence sub_occ JOIN occurrence_subs subs ON (subs.id=sub_occ.occurrence_id) JOIN article sub_a ON (sub_occ.article_id=sub_a.article_id) WHERE subs.parent={alias}.occurrence_id AND sub_occ.article_sub_category_id={subArticleCategory.Id})")
                        .WithLabel($"{subArticleCategory.Name} - {Languages.Language.Get("LANG_ARTICLE")}: {valueAttribute.Label}")
                        .WithAttributeType(AttributeDataType.String)
                        .WithGroupLabel(subArticleCategory.Name.ToFormattableOrEmpty()).Build();

                    // Grouped under the shared sub-article group name, with the category name as
                    // the inner group label.
                    AddPropertyToGroup(subArticlecategoryToSubidAttribute, Languages.Language.Get("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));
                }

                // Aggregates the sub-occurrences' classification numbers in the same
                // comma-separated form.
                var subArticlecategoryToClassificationAttribute = NewSelectAttribute($"article_sub_article_{subArticleCategory.Id}_sub_occ_classification_number", alias => $"(SELECT string_agg(sub_occ.classification_number,', ') FROM occurrence sub_occ JOIN occurrence_subs subs ON (subs.id=sub_occ.occurrence_id) JOIN article sub_a ON (sub_occ.article_id=sub_a.article_id) WHERE subs.parent={alias}.occurrence_id AND sub_occ.article_sub_category_id={subArticleCategory.Id})")
                    .WithLabel($"{subArticleCategory.Name} - {Languages.Language.Get("LANG_NUMBER")}")
                    .WithAttributeType(AttributeDataType.String)
                    .WithGroupLabel(subArticleCategory.Name.ToFormattableOrEmpty()).Build();

                // Same group placement as the field columns.
                AddPropertyToGroup(subArticlecategoryToClassificationAttribute, Languages.Language.Get("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));

                // Occurrence ids are cast to text so string_agg can join them.
                var subArticlecategoryToSubidAttributeFunctionNo = NewSelectAttribute($"article_sub_article_{subArticleCategory.Id}_sub_occ_id", alias => $"(SELECT string_agg(sub_occ.occurrence_id::text,', ') FROM occurrence sub_occ JOIN occurrence_subs subs ON (subs.id=sub_occ.occurrence_id) JOIN article sub_a ON (sub_occ.article_id=sub_a.article_id) WHERE subs.parent={alias}.occurrence_id AND sub_occ.article_sub_category_id={subArticleCategory.Id})")
                    .WithLabel($"{subArticleCategory.Name} - {Languages.Language.Get("LANG_ID")}")
                    .WithAttributeType(AttributeDataType.String)
                    .WithGroupLabel(subArticleCategory.Name.ToFormattableOrEmpty()).Build();

                // Completes the three fixed columns per category.
                AddPropertyToGroup(subArticlecategoryToSubidAttributeFunctionNo, Languages.Language.Get("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"));
            }

            // Occurrence - other

            AddProperty(NewSelectAttribute("has_comment",
                alias => $"(COALESCE({alias}.comment, '') <> '')",
                AttributeDataType.Boolean, Languages.Language.Get("LANG_HAS_COMMENT")), Languages.Language.Get("LANG_VARIOUS"));

            // The has_comment column above counts NULL and empty comments alike as no comment, via
            // COALESCE. EXISTS here stops at the first mapped file, while no_docs below counts all
            // of them and gives 0 when none exist.
            var hasDocsAttribute = NewSelectAttribute("has_docs",
                alias => $"EXISTS(SELECT 1 FROM occurrence_file_map file WHERE file.occurrence_id = {alias}.occurrence_id LIMIT 1)",
                AttributeDataType.Boolean, Languages.Language.Get("LANG_HAS_DOCUMENTS"));
            // Document presence goes in the pictures and documents group.
            AddProperty(hasDocsAttribute, Languages.Language.Get("LANG_PICTURES_AND_DOCUMENTS"));

            // Count of mapped files, never NULL because COUNT returns 0.
            AddProperty(NewSelectAttribute("no_docs",
                alias => $"(SELECT COUNT(*) FROM occurrence_file_map file WHERE file.occurrence_id = {alias}.occurrence_id)",
                AttributeDataType.Integer, Languages.Language.Get("LANG_NUMBER_OF_DOCUMENTS")), Languages.Language.Get("LANG_PICTURES_AND_DOCUMENTS"));

            // Image presence is checked on occurrence_image, separate from the file map.
            AddProperty(NewSelectAttribute("has_images",
                alias => $"EXISTS(SELECT 1 FROM occurrence_image img WHERE img.occurrence_id = {alias}.occurrence_id LIMIT 1)",
                AttributeDataType.Boolean, Languages.Language.Get("LANG_HAS_IMAGES")), Languages.Language.Get("LANG_PICTURES_AND_DOCUMENTS"));

            // Composite attributes from settings are turned into definitions for this mapper, and
            // each one is added to its own group format through the callback.
            CompositeAttributesPropertyMapperHelper<Occurrence>.GetCompositeAttributesToPropertyMapper(settings.CompositeAttributes, this, attributeDef =>
            {
                // Uses the group format carried by each definition rather than a fixed group.
                AddProperty(attributeDef, attributeDef.AttributeGroupFormat);
            });
        }

        /// <summary>
        /// Assigned once in the constructor.
        /// </summary>
        public FunctionAttributeDefinition<Occurrence, string> NameOrItemNameAttribute { get; private set; }

        /// <summary>
        /// Public setter; replacing it does not affect lambdas already registered.
        /// </summary>
        public IOccurrencePropertyMapperSettings Settings { get; set; }

        /// <summary>
        /// Assigned once in the constructor and also added to the general marks group.
        /// </summary>
        public FunctionAttributeDefinition<Occurrence, string> StatusAttribute { get; private set; }

        /// <summary>
        /// Select attribute of systems which have this occurrence as the base for.
        /// </summary>
        public DbContextSelectAttributeDefinition GetSystemComponentsAttribute
            => NewSelectAttribute("is_base_for_systems",
                alias => $"(SELECT STRING_AGG(CASE WHEN LENGTH(COALESCE(s.number, '')) > 0 THEN s.number || ' - ' ELSE '' END || COALESCE(s.name, ''), '\n') FROM system s WHERE s.base_occurrence_id = {alias}.occurrence_id)",
                AttributeDataType.String, Languages.Language.Get("LANG_HAS_SYSTEMS"));

        /// <summary>
        /// Select attribute of systems which have this occurrence as a member.
        /// </summary>
        public DbContextSelectAttributeDefinition GetSystemMembershipAttribute
            => NewSelectAttribute("system_membership",
                alias => "(SELECT STRING_AGG(CASE WHEN LENGTH(COALESCE(s.number, '')) > 0 THEN s.number || ' - ' ELSE '' END || COALESCE(s.name, ''), '\n') "
                            + $"FROM system_occurrence_map som, system s WHERE s.id = som.system_id AND som.occurrence_id = {alias}.occurrence_id)",
                AttributeDataType.String, Languages.Language.Get("LANG_IS_MEMBER_OF_SYSTEMS"));


        /// <summary>
        /// Select attribute of the date this occurrence was created.
        /// </summary>
        public DbContextSelectAttributeDefinition CreatedProperty
            => NewSelectAttribute("occurrence_created",
                occAlias => $"(SELECT ov.version_start FROM occurrence_version ov WHERE ov.occurrence_id = {occAlias}.occurrence_id AND ov.prev_version IS NULL)",
                AttributeDataType.DateTime, Languages.Language.Get("LANG_CREATED"));

        /// <summary>
        /// Select attribute of the email of the user who created this occurrence.
        /// </summary>
        public DbContextSelectAttributeDefinition CreatedByEmailProperty
            => NewSelectAttribute("occurrence_created_by_email",
                occAlias => $"(SELECT u.email FROM users u WHERE u.username = (SELECT ov.username FROM occurrence_version ov WHERE ov.occurrence_id = {occAlias}.occurrence_id AND ov.prev_version IS NULL))",
                AttributeDataType.String, Languages.Language.Get("LANG_CREATED_BY_EMAIL"));

        /// <summary>
        /// Select attribute of the full name of the user who created this occurrence.
        /// </summary>
        public DbContextSelectAttributeDefinition CreatedByProperty
            => NewSelectAttribute("occurrence_created_by",
                occAlias =>
                    $"(SELECT u.first_name || ' ' ||u.last_name FROM users u WHERE u.username = (SELECT ov.username FROM occurrence_version ov WHERE ov.occurrence_id = {occAlias}.occurrence_id AND ov.prev_version IS NULL))",
                AttributeDataType.String, Languages.Language.Get("LANG_CREATED_BY"));

        /// <summary>
        /// Select attribute of the date this occurrence was last updated.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedProperty
            => NewSelectAttribute("occurrence_updated", occAlias => $"(SELECT time FROM ({string.Format(LastUpdatedQuery, occAlias)}) as foo)", AttributeDataType.DateTime, Languages.Language.Get("LANG_UPDATED"));

        /// <summary>
        /// Select attribute of the email of the user who last updated this occurrence.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedByEmailProperty
            => NewSelectAttribute("occurrence_updated_by_email", occAlias => $"(SELECT u.email FROM ({string.Format(LastUpdatedQuery, occAlias)}) as foo JOIN users u USING (username))", AttributeDataType.String, Languages.Language.Get("LANG_UPDATED_BY_EMAIL"));

        /// <summary>
        /// Select attribute of the full name of the user who last updated this occurrence.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedByProperty
            => NewSelectAttribute("occurrence_updated_by", occAlias => $"(SELECT u.first_name || ' ' || u.last_name FROM ({string.Format(LastUpdatedQuery, occAlias)}) AS foo JOIN users u USING (username))", AttributeDataType.String, Languages.Language.Get("LANG_UPDATED_BY"));

        /// <summary>
        /// Counts system memberships for the occurrence; it is not added to any group in the
        /// constructor, and its label is the untranslated id.
        /// </summary>
        public DbContextSelectAttributeDefinition MemberInNumberOfSystemsProperty
            => NewSelectAttribute("member_in_systems_count",
                alias => $"(SELECT COUNT(*) FROM system_occurrence_map m WHERE m.occurrence_id = {alias}.occurrence_id)",
                AttributeDataType.Integer, "member_in_systems_count".NonTranslated());
    }
}
