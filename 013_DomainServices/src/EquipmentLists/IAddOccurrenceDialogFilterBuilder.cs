/*
 * Contract for building a DbFilter from a set of responsibility names for the add-occurrence
 * dialog.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.EquipmentLists
{
    public interface IAddOccurrenceDialogFilterBuilder
    {
        DbFilter BuildArticlesWithGivenResponsibilitiesFilter(IEnumerable<string> responsibilities);
    }
}
