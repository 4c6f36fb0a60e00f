/*
 * Builds the displayed properties of a log entry from its database mapper plus its change list and
 * user. It also lets subclasses add a source column whose SQL CASE expression maps each stored
 * source name to a translated label and offers those labels as list choices.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Language = Languages.Language;
using System.Collections.Generic;
using System.Linq;

namespace Domain
{
    public abstract class LogEntryBasePropertyMapper<TLogEntryItem> : ItemPropertyMapper<TLogEntryItem>
        where TLogEntryItem : LogEntryBase, new()
    {
        protected LogEntryBasePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddAllPropertiesFromDbMapper(Language.Get("LANG_LOG"));
            this.AddRelatedMapper(x => x.ChangeList, Language.Get("LANG_CHANGE_LIST"));
            this.AddRelatedMapper(x => x.User, Language.Get("LANG_USER"));
        }

        protected DbContextSelectAttributeDefinition CreateSourceOptionsAttribute(string stringId, FormattableString labelFormat, IReadOnlyCollection<LogSource> logSources)
        {
            var sourceCaseStatementAttribute = NewSelectAttribute(stringId, alias =>
            {
                // The WHEN clauses are built for the given alias each time this expression is
                // produced; a source that matches no WHEN yields an empty string.
                var createSelectCasesFrom = CreateSelectCasesFromSources(logSources);
                return
                    $"CASE {createSelectCasesFrom(Convert.ToString(alias))} ELSE '' END";
            }, AttributeDataType.DbText, labelFormat);
            sourceCaseStatementAttribute.OverrideValueChoices(logSources.Select(source => source.Label).Cast<object>().ToList());
            sourceCaseStatementAttribute.OverrideControlType(ControlType.ListControl);
            return sourceCaseStatementAttribute;
        }

        private Func<string, string> CreateSelectCasesFromSources(IReadOnlyCollection<LogSource> logSources)
        {
            return alias =>
            {
                var builder = new StringBuilder();
                foreach (var source in logSources)
                {
                    // Single quotes are doubled, so a label such as it's becomes 'it''s' in the
                    // literal; a null name or label becomes an empty literal ''.
                    builder.Append($"WHEN {alias}.source = '{source.RelationName?.Replace("'", "''")}' THEN '{source.Label?.Replace("'", "''")}' ");
                }
                return builder.ToString();
            };
        }
    }
}
