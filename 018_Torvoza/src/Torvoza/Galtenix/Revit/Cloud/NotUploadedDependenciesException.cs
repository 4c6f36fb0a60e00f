/*
 * Exception that carries the file paths of linked models not yet uploaded; CheckDependencies sets
 * DocumentPaths when throwing it.
 */
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Cloud
{
    class NotUploadedDependenciesException : Exception
    {
        public IEnumerable<string> DocumentPaths { get; set; }

        public NotUploadedDependenciesException()
        {
            
        }
    }
}
