/*
 * Result of opening or creating an IFC file: either a store with Success true, or an error message
 * with Success false and a null store.
 */
using Ifc.Base;

namespace Integration.Ifc
{
    public class IfcFileOpenResult
    {
        public IfcFileOpenResult(string errorMessage)
        {
            this.Success = false;
            this.ErrorMessage = errorMessage;
        }

        public IfcFileOpenResult(IIfcObjectStore objectStore)
        {
            this.Success = true;
            this.ObjectStore = objectStore;
        }

        public bool Success { get; }

        public IIfcObjectStore ObjectStore { get; }

        public string ErrorMessage { get; }
    }
}
