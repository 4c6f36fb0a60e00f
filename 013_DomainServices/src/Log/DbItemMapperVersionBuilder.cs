/*
 * Reads rows from a relation's version table and turns them into log entries. The constructor
 * points the query at that table and registers eight runtime attributes that carry version
 * metadata. Two of them, the change list name and the user display text, come through joins. Each
 * GetLogEntries variant applies the caller's filter and load options, runs the query and passes
 * the rows to DoGetLogEntries. DoGetLogEntries wraps each row with its VersionInfo via Map and
 * feeds the sequence to a DomainVersionAnalyzer driven by the given row analyzer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;

namespace Domain.Services.Log
{
    public class DbItemMapperVersionBuilder<TItem> : DbItemMapperBuilderBase<TItem> where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Kept as fields because Map reads each row's values back through these same definition
        /// instances.
        /// </summary>
        readonly DbSelectAttributeDefinition versionIdAttribDef;
        readonly DbSelectAttributeDefinition versionPrevIdAttribDef;
        readonly DbSelectAttributeDefinition versionNextIdAttribDef;
        readonly DbSelectAttributeDefinition versionStartAttribDef;
        readonly DbSelectAttributeDefinition versionEndAttribDef;
        readonly DbSelectAttributeDefinition versionUserInfoAttribDef;
        readonly DbSelectAttributeDefinition versionNoteAttribDef;
        readonly DbSelectAttributeDefinition changeListAttribDef;

        public DbItemMapperVersionBuilder(IDbItemMapper<TItem> mapper, ISqlExecuter executer) : base(mapper, executer)
        {
            // Aliases the version table with the base relation name, so column expressions written
            // against mapper.RelationName resolve to version rows; for a relation named orders
            // this yields " FROM orders_version orders".
            FromPart = String.Format(" FROM {0}_version {1}", mapper.RelationName, mapper.RelationName);

            // Each definition maps a version-table column such as alias.version to a result name
            // such as version_id, typed so that Map can unbox it as int, DateTime or string.
            versionIdAttribDef = new DbContextSelectAttributeDefinition($"", mapper.RelationName, alias => string.Format("{0}.version", alias), "version_id", new AttributeType(AttributeDataType.Int));
            versionPrevIdAttribDef = new DbContextSelectAttributeDefinition($"", mapper.RelationName, alias => string.Format("{0}.prev_version", alias), "prev_version", new AttributeType(AttributeDataType.Int));
            versionNextIdAttribDef = new DbContextSelectAttributeDefinition($"", mapper.RelationName, alias => string.Format("{0}.next_version", alias), "next_version", new AttributeType(AttributeDataType.Int));
            versionStartAttribDef = new DbContextSelectAttributeDefinition($"", mapper.RelationName, alias => string.Format("{0}.version_start", alias), "version_start", new AttributeType(AttributeDataType.DateTime));
            versionEndAttribDef = new DbContextSelectAttributeDefinition($"", mapper.RelationName, alias => string.Format("{0}.version_end", alias), "version_end", new AttributeType(AttributeDataType.DateTime));
            versionNoteAttribDef = new DbContextSelectAttributeDefinition($"", mapper.RelationName, alias => string.Format("{0}.note", alias), "version_note", new AttributeType(AttributeDataType.String));

            // The name comes from the change_list row whose id matches the version row's
            // change_list column; FromPartFunc supplies that join clause for the alias cl.
            changeListAttribDef = new DbContextExternalSelectAttributeDefinition(Language.GetLang("LANG_CHANGE_LIST"), "cl", alias => string.Format("{0}.name", alias), "change_list", new AttributeType(AttributeDataType.String))
            {
                FromPartFunc = alias => string.Format("change_list {0} ON ({1}.id = {2}.change_list)", alias, alias, mapper.RelationName)
            };
            // With a matching users row the text is the first name plus a space, then the last
            // name, dropping either part if null: first A and last B give "A B", and a null first
            // name gives "B"; with no match it falls back to the version row's own username.
            versionUserInfoAttribDef = new DbContextExternalSelectAttributeDefinition(Language.GetLang("LANG_USER"), "u", alias => string.Format("CASE WHEN {0}.username IS NOT NULL THEN COALESCE({1}.first_name || ' ', '') || COALESCE({2}.last_name, '') ELSE {3}.username END", alias, alias, alias, mapper.RelationName), "userinfo", new AttributeType(AttributeDataType.String))
            {
                FromPartFunc = alias => string.Format("users {0} ON ({1}.username = {2}.username)", alias, alias, mapper.RelationName)
            };

            WithRuntimeAttribute(versionIdAttribDef);
            WithRuntimeAttribute(versionPrevIdAttribDef);
            WithRuntimeAttribute(versionNextIdAttribDef);
            WithRuntimeAttribute(versionStartAttribDef);
            WithRuntimeAttribute(versionEndAttribDef);
            WithRuntimeAttribute(versionUserInfoAttribDef);
            WithRuntimeAttribute(versionNoteAttribDef);
            WithRuntimeAttribute(changeListAttribDef);
        }

        public List<LogEntry> GetLogEntries(IDomainVersionRowAnalyzer rowAnalyzer, IEnumerable<AttributeDefinition> extraAttributes, DbFilter filter)
        {
            // Extra attributes are loaded in addition to the defaults, whereas
            // GetLogEntriesCustomLoad limits loading to keys and the given attributes.
            var fromVersions = this.Filter(filter).WithAttributes(extraAttributes).Get().ToList();
            return DoGetLogEntries(rowAnalyzer, fromVersions);
        }

        public List<LogEntry> GetLogEntries(IDomainVersionRowAnalyzer rowAnalyzer, DbFilter filter)
        {
            var fromVersions = this.Filter(filter).Get().ToList();
            return DoGetLogEntries(rowAnalyzer, fromVersions);
        }

        public List<LogEntry> GetLogEntriesCustomLoad(IDomainVersionRowAnalyzer rowAnalyzer, IEnumerable<AttributeDefinition> onlyLoadGivenAttributes, DbFilter filter)
        {
            var fromVersions = this.Filter(filter).OnlyLoadKeysAndAttributes(onlyLoadGivenAttributes).Get().ToList();
            return DoGetLogEntries(rowAnalyzer, fromVersions);
        }

        List<LogEntry> DoGetLogEntries(IDomainVersionRowAnalyzer rowAnalyzer, IList<TItem> fromVersions)
        {
            // Select is lazy, so rows are mapped only as the analyzer enumerates them; the ToList
            // below forces the whole pass before returning.
            var dbParameticVersions = fromVersions.Select(v => this.Map(v));
            return new DomainVersionAnalyzer(rowAnalyzer).GetFrom(dbParameticVersions).ToList();
        }

        DbParametricItemVersion<TItem> Map(TItem itemWithVersionInfo)
        {
            // id, start and end are unboxed to non-nullable types, so those columns must hold
            // values; prev and next versions are read as int? and may be null.
            var id = (int)itemWithVersionInfo.GetValue(versionIdAttribDef);
            var prevVerionId = (int?)itemWithVersionInfo.GetValue(versionPrevIdAttribDef);
            var nextVerionId = (int?)itemWithVersionInfo.GetValue(versionNextIdAttribDef);
            var start = (DateTime)itemWithVersionInfo.GetValue(versionStartAttribDef);
            var end = (DateTime)itemWithVersionInfo.GetValue(versionEndAttribDef);
            var userInfo = (string)itemWithVersionInfo.GetValue(versionUserInfoAttribDef);
            var note = (string)itemWithVersionInfo.GetValue(versionNoteAttribDef);
            var changeList = (string)itemWithVersionInfo.GetValue(changeListAttribDef);

            var versionInfo = new VersionInfo(id, nextVerionId, prevVerionId, start, end, userInfo, note, changeList);

            return new DbParametricItemVersion<TItem>(itemWithVersionInfo, versionInfo);
        }
    }
}
