/*
 * Reads rows from a relation's version table and turns them into log entries. The constructor
 * points the query at that table and registers eight extra version columns: the version, previous
 * and next ids, start and end, note, change list name and user display text, the last two through
 * joins. Each public GetLogEntries variant filters and loads the rows, then passes them to
 * DoGetLogEntries. That method pairs each row with its VersionInfo through Map and lets a
 * DomainVersionAnalyzer, driven by the given row analyzer, produce the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;

namespace Domain.Services.Logs
{
    /// <summary>
    /// Reuses the filtering, attribute selection and Get of DbItemBuilder; the constructor changes
    /// the FROM part and adds runtime attributes.
    /// </summary>
    internal class DbItemMapperVersionBuilder<TItem> : DbItemBuilder<TItem> where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// The definitions are kept as fields so Map can read back the same columns the constructor
        /// registered.
        /// </summary>
        private readonly DbSelectAttributeDefinition versionIdAttribDef;
        private readonly DbSelectAttributeDefinition versionPrevIdAttribDef;
        private readonly DbSelectAttributeDefinition versionNextIdAttribDef;
        private readonly DbSelectAttributeDefinition versionStartAttribDef;
        private readonly DbSelectAttributeDefinition versionEndAttribDef;
        private readonly DbSelectAttributeDefinition versionUserInfoAttribDef;
        private readonly DbSelectAttributeDefinition versionNoteAttribDef;
        private readonly DbSelectAttributeDefinition changeListAttribDef;

        public DbItemMapperVersionBuilder(IDbItemMapper<TItem> mapper, ISqlExecuter executer)
            : base(mapper, executer)
        {
            // Reads from the version table but aliases it with the plain relation name, so the
            // column expressions and join conditions below can use the relation name; for a
            // relation named item this gives " FROM item_version item".
            FromPart = " FROM " + mapper.RelationName + "_version " + mapper.RelationName;

            versionIdAttribDef = new DbContextSelectAttributeDefinition(Languages.Language.Empty, mapper.RelationName, alias => alias + ".version", "version_id", new AttributeType(AttributeDataType.Int));
            versionPrevIdAttribDef = new DbContextSelectAttributeDefinition(Languages.Language.Empty, mapper.RelationName, alias => alias + ".prev_version", "prev_version", new AttributeType(AttributeDataType.Int));
            versionNextIdAttribDef = new DbContextSelectAttributeDefinition(Languages.Language.Empty, mapper.RelationName, alias => alias + ".next_version", "next_version", new AttributeType(AttributeDataType.Int));
            versionStartAttribDef = new DbContextSelectAttributeDefinition(Languages.Language.Empty, mapper.RelationName, alias => alias + ".version_start", "version_start", new AttributeType(AttributeDataType.Timestamp));
            versionEndAttribDef = new DbContextSelectAttributeDefinition(Languages.Language.Empty, mapper.RelationName, alias => alias + ".version_end", "version_end", new AttributeType(AttributeDataType.Timestamp));
            versionNoteAttribDef = new DbContextSelectAttributeDefinition(Languages.Language.Empty, mapper.RelationName, alias => alias + ".note", "version_note", new AttributeType(AttributeDataType.Varchar));
            // Joins change_list under alias cl on the row's change_list id and selects its name as
            // change_list.
            changeListAttribDef = new DbContextExternalSelectAttributeDefinition(Languages.Language.Get("LANG_CHANGE_LIST"), "cl", alias => alias + ".name", "change_list", new AttributeType(AttributeDataType.Varchar))
            {
                FromPartFunc = a => "change_list " + a + " ON (" + a + ".id = " + mapper.RelationName + ".change_list)"
            };
            // Joins users under alias u on username. When a user row matched, it shows first and
            // last name, with each missing part becoming an empty string (first name A with no
            // last name gives "A "); otherwise it falls back to the username stored on the version
            // row.
            versionUserInfoAttribDef = new DbContextExternalSelectAttributeDefinition(Languages.Language.Get("LANG_USER"), "u", alias => "CASE WHEN " + alias + ".username IS NOT NULL THEN COALESCE(" + alias + ".first_name || ' ', '') || COALESCE(" + alias + ".last_name, '') ELSE " + mapper.RelationName + ".username END", "userinfo", new AttributeType(AttributeDataType.Varchar))
            {
                FromPartFunc = a => "users " + a + " ON (" + a + ".username = " + mapper.RelationName + ".username)",
            };

            // Registered as runtime attributes so the builder's queries select these columns and
            // joins, which Map reads for every row.
            WithRuntimeAttribute(versionIdAttribDef);
            WithRuntimeAttribute(versionPrevIdAttribDef);
            WithRuntimeAttribute(versionNextIdAttribDef);
            WithRuntimeAttribute(versionStartAttribDef);
            WithRuntimeAttribute(versionEndAttribDef);
            WithRuntimeAttribute(versionUserInfoAttribDef);
            WithRuntimeAttribute(versionNoteAttribDef);
            WithRuntimeAttribute(changeListAttribDef);
        }

        /// <summary>
        /// Adds extraAttributes to the loaded columns; ToList reads every row before analysis
        /// starts.
        /// </summary>
        public List<LogEntry> GetLogEntries(IDomainVersionRowAnalyzer rowAnalyzer, IEnumerable<AttributeDefinition> extraAttributes, DbFilter filter)
        {
            var versions = this.Filter(filter).WithAttributes(extraAttributes).Get().ToList();
                        
            return DoGetLogEntries(rowAnalyzer, versions);
        }

        public List<LogEntry> GetLogEntries(IDomainVersionRowAnalyzer rowAnalyzer, DbFilter filter)
        {
            var versions = this.Filter(filter).Get().ToList();

            return DoGetLogEntries(rowAnalyzer, versions);
        }

        /// <summary>
        /// Restricts the load to key columns plus onlyLoadGivenAttributes instead of the builder's
        /// full attribute set.
        /// </summary>
        public List<LogEntry> GetLogEntriesCustomLoad(IDomainVersionRowAnalyzer rowAnalyzer, IEnumerable<AttributeDefinition> onlyLoadGivenAttributes,
                                                                DbFilter filter)
        {
            var versions = this.Filter(filter)
                    .OnlyLoadKeysAndAttributes(onlyLoadGivenAttributes)
                    .Get()
                    .ToList();

            return DoGetLogEntries(rowAnalyzer, versions);
        }

        private List<LogEntry> DoGetLogEntries(IDomainVersionRowAnalyzer rowAnalyzer, IList<TItem> fromVersions)
        {
            // Select is deferred, so Map runs row by row while the analyzer enumerates; the ToList
            // below forces all of it before returning.
            IEnumerable<DbParametricItemVersion<TItem>> versions = fromVersions.Select(v => Map(v));

            return new DomainVersionAnalyzer(rowAnalyzer).GetFrom(versions).ToList();
        }

        private DbParametricItemVersion<TItem> Map(TItem itemWithVersionInfo)
        {
            // The version id and both timestamps are unboxed as non-nullable values, so these
            // columns must be non-null on every row; the previous and next ids may be null.
            var vid = (Int32)itemWithVersionInfo.GetValue(versionIdAttribDef);
            var previd = (Int32?)itemWithVersionInfo.GetValue(versionPrevIdAttribDef);
            var nextid = (Int32?)itemWithVersionInfo.GetValue(versionNextIdAttribDef);
            var start = (DateTime)itemWithVersionInfo.GetValue(versionStartAttribDef);
            var end = (DateTime)itemWithVersionInfo.GetValue(versionEndAttribDef);
            var user = (String)itemWithVersionInfo.GetValue(versionUserInfoAttribDef);
            var note = (String)itemWithVersionInfo.GetValue(versionNoteAttribDef);
            var changelist = (String)itemWithVersionInfo.GetValue(changeListAttribDef);

            var version = new VersionInfo(vid, nextid, previd, start, end, user, note, changelist);

            return new DbParametricItemVersion<TItem>(itemWithVersionInfo, version);
        }
    }
}
