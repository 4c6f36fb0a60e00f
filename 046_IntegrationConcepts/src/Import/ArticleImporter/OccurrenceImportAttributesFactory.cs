/*
 * Resolves import attributes for occurrence properties and prefers custom lookups over basic ones.
 * The constructor fills a dictionary keyed by attribute StringId exactly once. Owner is matched by
 * name against the cached owners, and priority by its priority value. Each occurrence
 * classification type's entry code gets a classification attribute. Get checks that dictionary
 * first and otherwise falls back to a basic attribute built from the definition.
 */
namespace Integration.Concepts.Import.ArticleImporter {
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Syntax;
    using Domain;
    using Domain.Services;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class OccurrenceImportAttributesFactory : IImportAttributeFactory {
        private readonly IItemPropertyMapper<Occurrence> propertyMapper;
        private readonly IItemCache cache;
        private readonly ISqlExecuter sqlExecuter;
        /// <summary>
        /// Keys are the StringId of the imported property path, such as the owner's name, while
        /// each attribute is built on the relation it writes to.
        /// </summary>
        private Dictionary<string, IImportAttribute> importAttributes;

        public OccurrenceImportAttributesFactory(IItemPropertyMapper<Occurrence> propertyMapper, IItemCache cache, ISqlExecuter sqlExecuter) {
            this.propertyMapper = propertyMapper;
            this.cache = cache;
            this.sqlExecuter = sqlExecuter;

            // Classification types are read from the cache here only, so types added to the cache
            // later are not seen by this instance.
            this.BuildCustom();
        }

        public Maybe<IImportAttribute> Get(AttributeDefinition definition) {
            if (definition == null) {
                // A null definition yields Nothing instead of a basic attribute.
                return Maybe<IImportAttribute>.Nothing;
            }

            if (this.importAttributes.ContainsKey(definition.StringId)) {
                return Maybe.AThing(this.importAttributes[definition.StringId]);
            }

            return new SimpleImportAttributeProvider().GetBasicImportAttributeFor(definition);
        }

        private void BuildCustom() {
            this.importAttributes = new Dictionary<string, IImportAttribute>();
            // The option lambda reads the cache each time it is invoked, not once at construction.
            var ownerAttribute = new GenericItemByLookupOptionsImportAttribute<OccurrenceOwner>(this.propertyMapper.GetPropertyForRelation((Occurrence x) => x.Owner), () => this.cache.Items<OccurrenceOwner>(), x => x.Name, true);
            this.importAttributes.Add(this.propertyMapper.GetProperty((Occurrence x) => x.Owner.Name).StringId, ownerAttribute);

            var priorityAttribute = new GenericItemByLookupOptionsImportAttribute<OccurrencePriority>(this.propertyMapper.GetPropertyForRelation((Occurrence x) => x.Priority), () => this.cache.Items<OccurrencePriority>(), x => x.Priority, false);
            this.importAttributes.Add(this.propertyMapper.GetProperty((Occurrence x) => x.Priority.Priority).StringId, priorityAttribute);

            var classifications = this.cache.Items<ClassificationType>().Where(t => t.IsOccurrenceClassification);
            foreach (var classification in classifications) {
                var definition = ((IItemPropertyMapper<ClassificationEntry>)this.propertyMapper.GetExtraRelatedMapper<Occurrence, ClassificationEntry>(classification)).GetProperty((ClassificationEntry e) => e.Code);
                var attr = new OccurrenceClassificationFromCodeImportAttribute(classification, this.propertyMapper, this.sqlExecuter);
                // Dictionary.Add throws if two classification types produce the same code
                // StringId, which aborts construction.
                this.importAttributes.Add(definition.StringId, attr);
            }
        }
    }
}
