/*
 * Builds an error that lists delegate types with no native implementation, putting each type's
 * Name on its own tab-indented line after a fixed heading.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD.Native
{
    public class NativeImplementationMissingException : ApplicationException
    {
        public NativeImplementationMissingException(IEnumerable<Type> methods)
            : base(methods.Aggregate("The following methods are not bound to their native implementation:",
                (res, next) => $"{res}\n\t{$"{next.Name}"}"))
        {
        }
    }
}
