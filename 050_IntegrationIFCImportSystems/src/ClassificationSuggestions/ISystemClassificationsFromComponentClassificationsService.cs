/*
 * Declares a lookup that turns a set of component classification codes into ranked system
 * classification codes.
 */
using System.Collections.Generic;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    public interface ISystemClassificationsFromComponentClassificationsService
    {
        IEnumerable<string> GetSuggestionsFor(IEnumerable<string> componentClassificationCodes);
    }
}
