/*
 * Contract that deletes components identified by a sequence of occurrences, returning a bool.
 */
using System.Collections.Generic;

namespace Domain.Services.Components
{
    public interface IDeleteComponentService
    {
        bool DeleteComponents(IEnumerable<Occurrence> occurrences);
    }
}
