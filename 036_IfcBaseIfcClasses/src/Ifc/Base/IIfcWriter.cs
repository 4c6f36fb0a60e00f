using System;

namespace Ifc.Base
{
    /// <summary>The interface for IfcWriter</summary>
    public interface IIfcWriter
    {
        /// <summary>Creates a new IInstance of type T</summary>
        T New<T>();

        /// <summary>Creates a new IInstance of type T and then calls the custom functions to populate the new object</summary>
        /// <param name="init">The lambda expression to run once the IInstance is created</param>
        T New<T>(Action<T> init);
    }
}
