/*
 * Supplies the importable attributes for Domain.System items through the
 * ImportAttributesFactoryBase template.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.ValueConverters;
using Languages;

namespace Integration.Concepts.Import.SystemImporter
{
    public class SystemImportAttributesFactory : ImportAttributesFactoryBase<Domain.System>
    {
        private readonly IItemPropertyMapper<Domain.System> propertyMapper;
        private readonly IItemCache itemCache;

        public SystemImportAttributesFactory(IItemPropertyMapper<Domain.System> propertyMapper, IItemCache itemCache)
        {
            this.propertyMapper = propertyMapper;
            this.itemCache = itemCache;
        }

        protected override IReadOnlyDictionary<string, IImportAttribute> Build()
        {
            // Build returns an empty dictionary, so no attribute ids resolve for this type. The
            // ordinal comparer makes any key lookups case-sensitive.
            return new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);
        }
    }
}
