/*
 * Turns versions of one domain object into per-field log entries. Attributes to watch are
 * registered through the fluent extension methods, each wrapping one definition, a combined set of
 * definitions or a foreign key with related columns; registration order sets the order of the
 * entries. For a new or deleted version it lists each watched attribute that has a non-empty
 * value, or yields a single bare entry if none has one. For an update it compares each attribute's
 * text against the previous version. The entity id of every entry comes from the supplied
 * function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Logs
{
    internal class DomainObjectVersionRowAnalyzer : IDomainVersionRowAnalyzer
    {
        private readonly List<IDomainVersionRowAnalyzeAttribute> analyzeAttributes;
        /// <summary>
        /// Maps a version's item to the entity id put on each entry; it is called once per yielded
        /// entry.
        /// </summary>
        private readonly Func<object, int> getEntityIdFunc;

        public DomainObjectVersionRowAnalyzer(Func<object, int> getEntityIdFunc)
        {
            // The default labels come from the language table and can be replaced through
            // NewActionLabel and DeleteActionLabel.
            NewItemActionLabel = Languages.Language.GetLang("LANG_NEW");
            DeletedActionLabel = Languages.Language.GetLang("LANG_DELETED");
            this.getEntityIdFunc = getEntityIdFunc;
            analyzeAttributes = new List<IDomainVersionRowAnalyzeAttribute>();
        }

        public string DeletedActionLabel { get; internal set; }
        public string NewItemActionLabel { get; internal set; }

        public IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version)
        {
            // Values are read once here to filter and again when each entry is built; ToList fixes
            // the set before anything is yielded.
            var nonEmptyAttrs = analyzeAttributes.Where(a => !String.IsNullOrEmpty(a.GetValueFrom(version.Item, RowVersionState.New))).ToList();

            // With no registered attributes, or all of them empty, the creation is still logged as
            // one entry without a field or value.
            if (!nonEmptyAttrs.Any())
            {
                yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = NewItemActionLabel };
                yield break;
            }
            
            foreach (var attribute in nonEmptyAttrs)
            {
                yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = NewItemActionLabel, Field = attribute.Label, NewValue = attribute.GetValueFrom(version.Item, RowVersionState.New) };
            }
        }

        public IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version)
        {
            // Mirrors AnalyzeNewVersion but reads values in the Delete state and puts them in
            // OldValue.
            var nonEmptyAttrs = analyzeAttributes.Where(a => !String.IsNullOrEmpty(a.GetValueFrom(version.Item, RowVersionState.Delete))).ToList();
            
            if (!nonEmptyAttrs.Any())
            {
                yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = DeletedActionLabel};
                yield break;
            }

            foreach (var attribute in nonEmptyAttrs)
            {
                yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = DeletedActionLabel, Field = attribute.Label, OldValue = attribute.GetValueFrom(version.Item, RowVersionState.Delete) };
            }
        }

        public IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version, IDbParametricItemVersion previousVersion)
        {
            // Yields nothing when no watched attribute changed. String != compares by value, so
            // null against an empty string counts as a change. Both versions are read in the
            // Update state.
            foreach (var attribute in analyzeAttributes)
            {
                var newvalue = attribute.GetValueFrom(version.Item, RowVersionState.Update);
                var oldvalue = attribute.GetValueFrom(previousVersion.Item, RowVersionState.Update);
                if (newvalue != oldvalue)
                {
                    // The change label is looked up for each entry and, unlike the new and deleted
                    // labels, has no setter here.
                    yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = Languages.Language.GetLang("LANG_CHANGE"), Field = attribute.Label, OldValue = oldvalue, NewValue = newvalue };
                }
            }
        }

        /// <summary>
        /// Flattens each attribute's dependent definitions, keeping duplicates shared by several
        /// attributes; the sequence is evaluated lazily over the current list.
        /// </summary>
        public IEnumerable<AttributeDefinition> GetAllDepenentAttributeDefinitions()
        {
            return analyzeAttributes.SelectMany(a => a.DependentDefinitions);
        }

        internal void AddAnalyzeAttribute(IDomainVersionRowAnalyzeAttribute analyzeAttribute)
        {
            analyzeAttributes.Add(analyzeAttribute);
        }
    }

    /// <summary>
    /// Each method registers an attribute or sets a label on the analyzer and returns it typed as
    /// T, so calls chain without losing a subclass type.
    /// </summary>
    internal static class DomainObjectVersionRowAnalyzerExtensions
    {
        public static T NewActionLabel<T>(this T analyzer, string label) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.NewItemActionLabel = label;

            return analyzer;
        }

        public static T DeleteActionLabel<T>(this T analyzer, string label) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.DeletedActionLabel = label;

            return analyzer;
        }

        public static T Analyze<T>(this T analyzer, DbAttributeDefinition definition) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeAttribute(definition));

            return analyzer;
        }

        public static T Analyze<T>(this T analyzer, DbAttributeDefinition definition, String customLabel) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeAttribute(definition) { Label = customLabel });

            return analyzer;
        }

        /// <summary>
        /// Adds one separate watched attribute per definition, in list order.
        /// </summary>
        public static T Analyze<T>(this T analyzer, IList<DbAttributeDefinition> definitions) where T : DomainObjectVersionRowAnalyzer
        {
            foreach (var definition in definitions)
            {
                analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeAttribute(definition));
            }

            return analyzer;
        }

        /// <summary>
        /// Several definitions are logged as one field under label; this overload also passes
        /// customStringFormatFormula to the combined attribute.
        /// </summary>
        public static T AnalyzeComplex<T>(this T analyzer, String label, IList<DbAttributeDefinition> definitionValuesToShow, String customStringFormatFormula) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(label, customStringFormatFormula, definitionValuesToShow));

            return analyzer;
        }

        public static T AnalyzeComplex<T>(this T analyzer, String label, IList<DbAttributeDefinition> definitionValuesToShow) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(label, definitionValuesToShow));

            return analyzer;
        }

        /// <summary>
        /// Registers the foreign key together with the related item's definitions as a single
        /// combined field under label.
        /// </summary>
        public static T AnalyzeRelation<T>(this T analyzer, DbAttributeDefinition foreignKeyAttribute, string label, DbAttributeDefinition[] relatedItemAttributeDefinitions) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(label, foreignKeyAttribute, relatedItemAttributeDefinitions));

            return analyzer;
        }
    }
}
