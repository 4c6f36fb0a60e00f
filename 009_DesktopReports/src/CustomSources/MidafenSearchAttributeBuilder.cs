/*
 * Supplies the search columns for Midafen systems and components: two plain columns found by their
 * string ids, plus a project picker whose options come from the item cache.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Languages;
using IItemCache = Domain.Services.IItemCache;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenSearchAttributeBuilder : SearchAttributeBuilderBase<MidafenSystemOrComponent>
        {
        private readonly IItemCache itemCache;

        public MidafenSearchAttributeBuilder(IItemPropertyMapperFactory propertyMapperFactory, IItemCache itemCache)
        : base(propertyMapperFactory)
        {
        this.itemCache = itemCache;
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
        var descriptorBuilder = this.CreateAttributeDescriptor();

        // Names that resolve to no descriptor are dropped by IgnoreNulls, so the list keeps the
        // order number, contract_no but can hold fewer than two entries.
        var columns = new [] { "number" , "contract_no"}
        .Select(d => descriptorBuilder.GetAttributeDescriptorByStringId(d))
        .IgnoreNulls()
        .ToList();

        // The project options are read from the cache on each call and shown by Name. The column
        // is grouped under the short Midafen label.
        var projectColumn = SearchAttributeBuilderBase.AddOptionsAttribute<MidafenSystemOrComponent, ProjectEntity>(this.PropertyMapper.GetRelatedMapper(x => x.ProjectEntity),
        Language.Get("LANG_PROJECT"),
        Language.Get("LANG_MIDAFEN_SHORT"),
        this.itemCache.Items<ProjectEntity>().AsList(),
        (a) => a.Name, descriptorBuilder);
        columns.Add(projectColumn);

        // The project column always comes after the plain columns.
        return columns;
        }
        }
    }
}
