using System.Collections.Generic;
using Domain;

namespace Integration.Revit
{
    /// <summary>
    /// Links planned occurrences to model instances and keeps their data in sync.
    /// </summary>
    public interface ICanLinkAndSync<in TInstance>
    {
        /// <summary>
        /// isOccurrenceNew tells whether the occurrence has just been created.
        /// </summary>
        bool LinkAndSyncData(Occurrence occurrence, IEnumerable<TInstance> instances, bool isOccurrenceNew);

        /// <summary>
        /// When updateGaltenix is false, only the model side is unlinked.
        /// </summary>
        void Unlink(Occurrence occurrence, IEnumerable<TInstance> instances, bool updateGaltenix);
    }
}
