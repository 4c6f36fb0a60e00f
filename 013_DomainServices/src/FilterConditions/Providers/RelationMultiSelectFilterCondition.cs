/*
 * Multi-select condition tied to a relation. The base receives the relation alias from the mapper
 * context and the mapper prefix as text. RelationDefinition exposes that same context so the
 * db-filter creator can read its foreign keys.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;

namespace Domain.Services.FilterConditions.Providers
{
    internal class RelationMultiSelectFilterCondition : MultiSelectFilterConditionBase
    {
        private readonly IPropertyMapperInfo mapperInfo;

        public RelationMultiSelectFilterCondition( IPropertyMapperInfo mapperInfo, Func<IEnumerable<IMultiSelectFilterValue>> loadValuesFunc, Type type )
            : base( mapperInfo.Mapper.Context.RelationAlias, mapperInfo.Prefix.ToString(), loadValuesFunc, type )
        {
            this.mapperInfo = mapperInfo;
        }

        internal IRelatedItemDefinition RelationDefinition
        {
            get { return mapperInfo.Mapper.Context; }
        }
    }
}
