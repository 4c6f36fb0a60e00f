/*
 * Ties the generic dynamic GUI item loader to Occurrence items and OccurrenceData rows, passing
 * the occurrence Id and each row's Occurrence member to the base loader.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Domain.DynGui
{
    public class OccurrenceDynamicGuiAttributesItemLoader : DynamicGuiAttributesItemLoader<Occurrence, OccurrenceData>
    {
        public OccurrenceDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
            : base(builderFactory, occurrence => occurrence.Id, data => data.Occurrence) { }
    }
}
