/*
 * Runs a given action under the implementer's IFC exception handling.
 */
using System;

namespace Integration.Ifc
{
    public interface IIfcExceptionHandler
    {
        void UsingIfcExceptionHandler(Action action);
    }
}
