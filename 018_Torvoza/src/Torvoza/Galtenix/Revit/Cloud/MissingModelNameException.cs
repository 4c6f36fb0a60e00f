/*
 * Parameterless exception type with no extra data; its type carries all information.
 */
using System;

namespace Torvoza.Galtenix.Revit.Cloud
{
    class MissingModelNameException : Exception
    {
        public MissingModelNameException()
        {
            
        }
    }
}
