/*
 * Existing-equipment mapping settings: the status choices and the window cache that holds the
 * article specification layout.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain
{
    public interface IExistingEquipmentPropertyMapperSettings
    {
        IEnumerable<ExistingEquipmentStatus> ExistingEquipmentStatuses { get; }
        WindowCache ArticleSpecificationCache { get; }
    }
}
