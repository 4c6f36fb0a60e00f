/*
 * Decides which log entries a single version row produces. A DomainObjectVersionRowAnalyzer holds
 * an ordered list of analyze attributes, built up through the fluent extension methods or the
 * typed Analyze and AnalyzeRelation overloads. Each attribute turns an item into a display string
 * for a given row state. New and deleted rows yield one entry per attribute with a non-empty
 * value, or one bare entry when none qualifies. Updated rows yield one entry per attribute whose
 * string differs from the previous version, and entity ids come from the delegate given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using System.Linq.Expressions;
using Torvoza.Galtenix.Language;

namespace Domain.Services.Log
{
    public class DomainObjectVersionRowAnalyzer : IDomainVersionRowAnalyzer
    {
        /// <summary>
        /// The order in which attributes are added is the order of the entries emitted for a row.
        /// </summary>
        readonly List<IDomainVersionRowAnalyzeAttribute> analyzeAttributes;
        /// <summary>
        /// Called once per emitted entry to stamp the entity id on it.
        /// </summary>
        readonly Func<object, int> getEntityIdFunc;

        public DomainObjectVersionRowAnalyzer(Func<object, int> getEntityIdFunc)
        {
            // Defaults from language keys; the NewActionLabel and DeleteActionLabel extensions can
            // override them after construction.
            NewItemActionLabel = Language.GetLang("LANG_NEW");
            DeletedActionLabel = Language.GetLang("LANG_DELETED");

            this.getEntityIdFunc = getEntityIdFunc;
            analyzeAttributes = new List<IDomainVersionRowAnalyzeAttribute>();
        }

        public string DeletedActionLabel { get; internal set; }
        public string NewItemActionLabel { get; internal set; }

        /// <summary>
        /// An iterator, so nothing here runs, including the label reads, until the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version)
        {
            // Attributes with empty values are dropped, so a new row logs only the fields that
            // were set; GetValueFrom runs again below for each kept attribute.
            var attribsToLog = analyzeAttributes.Where(a => !string.IsNullOrEmpty(a.GetValueFrom(version.Item, RowVersionState.New))).ToList();
            if (!attribsToLog.Any())
            {
                // With nothing to report, the creation still leaves one entry carrying just the
                // action label.
                yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = NewItemActionLabel };
            }
            else
            {
                foreach (var analyzeAttribute in attribsToLog)
                {
                    yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = NewItemActionLabel, Field = analyzeAttribute.Label, NewValue = analyzeAttribute.GetValueFrom(version.Item, RowVersionState.New) };
                }
            }
        }

        public IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version)
        {
            var attribsToLog = analyzeAttributes.Where(a => !string.IsNullOrEmpty(a.GetValueFrom(version.Item, RowVersionState.Delete))).ToList();
            if (!attribsToLog.Any())
            {
                yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = DeletedActionLabel };
            }
            else
            {
                foreach (var analyzeAttribute in attribsToLog)
                {
                    // Deleted rows put the last value in OldValue, while new rows fill NewValue.
                    yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = DeletedActionLabel, Field = analyzeAttribute.Label, OldValue = analyzeAttribute.GetValueFrom(version.Item, RowVersionState.Delete) };
                }
            }
        }

        public IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version, IDbParametricItemVersion previousVersion)
        {
            foreach (var analyzeAttribute in analyzeAttributes)
            {
                var newValue = analyzeAttribute.GetValueFrom(version.Item, RowVersionState.Update);
                var oldValue = analyzeAttribute.GetValueFrom(previousVersion.Item, RowVersionState.Update);

                // Both values are strings, so this is an ordinal value comparison; equal values,
                // including two empty strings, give no entry, and a row with no differences yields
                // nothing.
                if (newValue != oldValue)
                {
                    // The change label is looked up for each entry rather than stored like the new
                    // and deleted labels.
                    yield return new LogEntry(version.Version, getEntityIdFunc(version.Item)) { Action = Language.GetLang("LANG_CHANGE"), Field = analyzeAttribute.Label, OldValue = oldValue, NewValue = newValue };
                }
            }
        }

        public IEnumerable<AttributeDefinition> GetAllDepenentAttributeDefinitions()
        {
            // Flattens lazily over the live list; a definition used by several attributes appears
            // more than once.
            return analyzeAttributes.SelectMany(a => a.DependentDefinitions);
        }

        internal void AddAnalyzeAttribute(IDomainVersionRowAnalyzeAttribute analyzeAttribute)
        {
            analyzeAttributes.Add(analyzeAttribute);
        }
    }

    public static class DomainObjectVersionRowAnalyzerExtentions
    {
        /// <summary>
        /// Generic over T so that chained calls keep the caller's concrete type, for example
        /// DomainObjectVersionRowAnalyzer&lt;T&gt;.
        /// </summary>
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

        public static T Analyze<T>(this T analyzer, DbAttributeDefinition definition, string customLabel) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeAttribute(definition) { Label = customLabel });
            return analyzer;
        }

        /// <summary>
        /// Adds one attribute per definition, each labeled with its definition's own label.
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
        /// Groups several definitions under one logged label; this overload also passes a custom
        /// format formula to the combined attribute.
        /// </summary>
        public static T AnalyzeComplex<T>(this T analyzer, string label, IList<DbAttributeDefinition> definitionValuesToShow, string customStringFormatFormula) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(label, customStringFormatFormula, definitionValuesToShow));
            return analyzer;
        }

        public static T AnalyzeComplex<T>(this T analyzer, string label, IList<DbAttributeDefinition> definitionValuesToShow) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(label, definitionValuesToShow));
            return analyzer;
        }

        /// <summary>
        /// Hands the foreign key and the related definitions to one combined attribute under a
        /// single label.
        /// </summary>
        public static T AnalyzeRelation<T>(this T analyzer, DbAttributeDefinition foreignKeyAttribute, string label, DbAttributeDefinition[] relatedItemAttributeDefinitions) where T : DomainObjectVersionRowAnalyzer
        {
            analyzer.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(label, foreignKeyAttribute, relatedItemAttributeDefinitions));
            return analyzer;
        }

    }

    public class DomainObjectVersionRowAnalyzer<T> : DomainObjectVersionRowAnalyzer where T : DbParametricItem, new()
    {
        readonly IItemPropertyMapperFactory mapperFactory;

        /// <summary>
        /// The untyped base delegate casts each item to T, so analyzing an item of another type
        /// throws InvalidCastException.
        /// </summary>
        public DomainObjectVersionRowAnalyzer(Func<T, int> getEntityIdFunc, IItemPropertyMapperFactory mapperFactory) : base(obj => getEntityIdFunc((T)obj))
        {
            this.mapperFactory = mapperFactory;
        }

        public DomainObjectVersionRowAnalyzer<T> Analyze<TRelatedItem>(Expression<Func<T, TRelatedItem>> propertyLambda)
        {
            // Resolves the property expression to its column definition through T's mapper, then
            // registers it through the extension overload.
            var attribDef = DbItemMapperManager.GetInstance<T>().GetProperty(propertyLambda);
            this.Analyze(attribDef);
            return this;
        }

        public DomainObjectVersionRowAnalyzer<T> Analyze<TRelatedItem>(Expression<Func<T, TRelatedItem>> propertyLambda, string customFieldLabel)
        {
            var attribDef = DbItemMapperManager.GetInstance<T>().GetProperty(propertyLambda);
            this.Analyze(attribDef, customFieldLabel);
            return this;
        }

        public DomainObjectVersionRowAnalyzer<T> AnalyzeRelation<TRelatedItem>(Expression<Func<T, TRelatedItem>> sourcePropertyLambda, params Expression<Func<TRelatedItem, object>>[] relatedItemAttributeDefinitions) where TRelatedItem : DbParametricItem, new()
        {
            // The factory's mapper for T must be an ItemPropertyMapper<T> to reach the relation
            // info, and the related mapper must implement IItemPropertyMapper<TRelatedItem>.
            var mapperInfo = ((ItemPropertyMapper<T>)mapperFactory.Get(typeof(T))).GetRelatedMapperInfo(sourcePropertyLambda);
            var relatedMapper = (IItemPropertyMapper<TRelatedItem>)mapperInfo.Mapper;
            // SelectMany is needed because one related property can map to several database
            // attributes.
            var nameDefs = relatedItemAttributeDefinitions
                .SelectMany(a => relatedMapper.GetProperty<TRelatedItem, object>(a).ToDbAttributes())
                .ToList();
            var foreignKeyAttributeDef = DbItemMapperManager.GetInstance<T>().GetProperty(sourcePropertyLambda);

            // The relation's mapper prefix serves as the field label.
            AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(mapperInfo.Prefix, foreignKeyAttributeDef, nameDefs));
            return this;
        }

    }
}
