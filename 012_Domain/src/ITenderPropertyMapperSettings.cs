/*
 * Supplies tender property mapping with the tender window cache and tender groups.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain
{
    public interface ITenderPropertyMapperSettings
    {
        WindowCache TenderCache { get; }
        IEnumerable<TenderGroup> TenderGroups { get; }
    }
}
