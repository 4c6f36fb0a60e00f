/*
 * Maps a linked instances group to a UI Group using the first registered IMapGroups whose CanMap
 * accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.TypeDiscovery;
using Integration.Components;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class GroupToUIMapper
    {
        private IEnumerable<IMapGroups> _mappers;
        public GroupToUIMapper(IInstancesOf<IMapGroups> mappers)
        {
            _mappers = mappers;
        }

        public virtual Group MapFrom(LinkedInstancesGroup source)
        {
            var mapper = _mappers.FirstOrDefault(m => m.CanMap(source));
            if(mapper == null) throw new NotSupportedException(string.Format("Do not support groupings of type '{0}'", source.GroupedBy));
            // This method is passed on as the child mapper, so nested groups are mapped the same
            // way, recursively.
            return mapper.MapFrom(source, MapFrom);
        }
    }
}
