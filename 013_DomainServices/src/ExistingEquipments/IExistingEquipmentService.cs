/*
 * Declares one lookup returning the ExistingEquipment records for a given Occurrence.
 */
namespace Domain.Services.ExistingEquipments {
    using global::System.Collections.Generic;

    using Domain;

    public interface IExistingEquipmentService {
        IEnumerable<ExistingEquipment> GetExistingEquipmentForOccurrence(Occurrence occ);
    }
}
