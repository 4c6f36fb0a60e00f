/*
 * Builds the property list of a System for one user. Stored columns come first. Unless the user's
 * system rights are NoAccess or weaker, it then adds the system component, one column per
 * classification type, document and member counts, dynamic GUI fields and creation history, mostly
 * as SQL subqueries on the row alias. Classification types and the window cache come from the
 * settings.
 */
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class SystemPropertyMapper : ItemPropertyMapper<System>
    {
        public ISystemPropertyMapperSettings Settings { get; }

        public SystemPropertyMapper(IItemPropertyMapperFactory mapperFactory, IUserPermission forUserPermission,
            ISystemPropertyMapperSettings settings) : base(mapperFactory)
        {
            Settings = settings;
            AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));

            // A higher PermissionLevel means fewer rights, so NoAccess or anything above it stops
            // here and leaves only the plain column properties.
            if (forUserPermission.SystemRights >= PermissionLevel.NoAccess)
            {
                return;
            }

            AddRelatedMapper(x => x.SystemComponent, Language.Get("LANG_SYSTEM_COMPONENT"));
            // Shows the component as article function number, ' - ' and name. A NULL name becomes
            // '', so number 100 with no name reads '100 - '.
            AddProperty(
                NewSelectAttribute(
                    "base_occurrence_desc", alias => $"(SELECT a.article_func_no || ' - ' || COALESCE(a.name, '') FROM article a JOIN occurrence o ON (a.article_id = o.article_id) WHERE o.occurrence_id = {alias}.base_occurrence_id)", AttributeDataType.Text, Language.Get("LANG_SYSTEM_COMPONENT")),
                Language.Get("LANG_GENERAL_MARKS"));

            // Each classification type gets its own column, joined through this system's
            // SystemClassificationMap rows with ClassificationTypeId fixed to the type's id. A
            // number-giving type goes under Coding even if it is also a status type; status types
            // go under Status and all others under Classification.
            foreach (var type in settings.ClassificationTypes)
            {
                AddRelatedMapper(
                    map => map.ClassificationEntry, NewExtraProperty<SystemClassificationMap>()
                        .ForeignKey(x => x.SystemId)
                        .AddStaticValue(x => x.ClassificationTypeId, type.Id),
                    type.Name.ToFormattableOrEmpty()).WithAttributeGroup(
                        type.IsNumberGiving
                            ? Language.Get("LANG_CODING")
                            : type.IsStatus
                                ? Language.Get("LANG_STATUS")
                                : Language.Get("LANG_CLASSIFICATION"));
            }

            // EXISTS is true once any file mapping exists, while no_docs counts them, so two
            // mapped files give true and 2.
            var hasDocsAttribute = NewSelectAttribute("has_docs",
                alias =>
                    $"EXISTS(SELECT 1 FROM system_file_map file WHERE file.system_id = {alias}.id LIMIT 1)",
                AttributeDataType.YesNo, Language.Get("LANG_HAS_DOCUMENTS"));
            AddProperty(hasDocsAttribute, Language.Get("LANG_GENERAL_MARKS"));
            AddProperty(NewSelectAttribute("no_docs",
                    alias => $"(SELECT COUNT(*) FROM system_file_map file WHERE file.system_id = {alias}.id)",
                    AttributeDataType.Long,
                    Language.Get("LANG_NUMBER_OF_DOCUMENTS")),
                Language.Get("LANG_GENERAL_MARKS"));

            AddProperty(
                NewSelectAttribute("no_occurrences",
                    alias =>
                        $"(SELECT COUNT(*) FROM system_occurrence_map map WHERE map.system_id = {alias}.id)",
                    AttributeDataType.Long,
                    Language.Get("LANG_NUMBER_OF_OCCURRENCES")),
                Language.Get("LANG_GENERAL_MARKS"));

            // Dynamic attributes.
            foreach (var dynAttr in settings.SystemWindowCache.BuildDynamicDataAttributes<System, SystemData>(
                (flag, group) => flag.Name.ToFormattableOrEmpty(), "system_id",
                field =>
                    $"dyn_system_{field.FlagNo}{field.GroupNo}{field.GroupElementNo}{field.FieldNo}"))
            {
                // Column names join the flag, group, element and field numbers with no separator,
                // so 1, 2, 3 and 4 give dyn_system_1234; each attribute keeps its own group.
                AddProperty(dynAttr, dynAttr.AttributeGroupFormat);
            }

            // Versioning data.
            AddProperty(
                NewSelectAttribute("created",
                    alias => $"(SELECT version_start FROM system_version WHERE prev_version IS NULL AND id = {alias}.id)",
                    AttributeDataType.DateTime, Language.Get("LANG_CREATED")), Language.Get("LANG_HISTORY"));
            // Like created, this reads the first version, the row with no prev_version, whose
            // username is taken as the creator.
            AddProperty(
                NewSelectAttribute("created_by",
                    alias => $"(SELECT username FROM system_version WHERE prev_version IS NULL AND id = {alias}.id)",
                    AttributeDataType.Text, Language.Get("LANG_CREATED_BY")), Language.Get("LANG_HISTORY"));
            // Looks up that first version's username in users to get an email; if no user matches,
            // the scalar subquery yields NULL.
            AddProperty(
                NewSelectAttribute("system_created_by_email",
                    alias => $"(SELECT u.email FROM users u WHERE u.username = (SELECT sv.username FROM system_version sv WHERE sv.id = {alias}.id AND sv.prev_version IS NULL))",
                    AttributeDataType.Text, Language.Get("LANG_CREATED_BY_EMAIL")), Language.Get("LANG_HISTORY"));
        }
    }
}
