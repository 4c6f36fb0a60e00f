using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using System.Linq;

namespace Domain.Services.Files
{
    public class OccurrenceFileFactory : AbstractFileFactory, IOccurrenceFileFactory
    {
        /// <summary>
        /// Throws ArgumentException before any file is created if the sequence is empty.
        /// </summary>
        public OccurrenceFile Create(string name, string path, IEnumerable<Occurrence> occurrences)
        {
            // The sequence is materialized once so the emptiness check and the add enumerate the
            // same items.
            var occurrencesList = occurrences.ToList();

            ThrowIfNoOccurrences(occurrencesList);

            var file = Create<OccurrenceFile>(name, path);
            // AddRangeUnique skips duplicates, so repeated occurrences in the input are attached
            // once.
            file.Occurrences.AddRangeUnique(occurrencesList);

            return file;
        }

        private static void ThrowIfNoOccurrences(IEnumerable<Occurrence> occurrences)
        {
            if (occurrences == null || !occurrences.Any())
            {
                throw new ArgumentException("occurrences");
            }
        }
    }
}
