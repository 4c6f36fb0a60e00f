namespace Torvoza.Galtenix.ProjectLibrary
{
    using System;

    /// <summary>
    /// A failure of the IFC module's connection manager (EDMConnectionManager, EDMTempConnectionManager):
    /// its message is the text shown to the user; the EDM error that caused it, if any, is the inner
    /// exception. The IFC readers/writers and the model connection commands catch it beside EdmException.
    /// </summary>
    public class EdmManagerException : ApplicationException
    {
        public EdmManagerException(string message) : base(message)
        {
        }

        public EdmManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
