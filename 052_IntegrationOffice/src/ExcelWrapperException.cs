using System;
using Frontend.Infrastructure;

namespace Integration.Office
{
    #region Exceptions
    [Serializable]
    public class ExcelWrapperException : GaltenixException
    {
        public ExcelWrapperException(string message) : base(message)
        { }

        public ExcelWrapperException(string message, Exception inner) : base(message, inner) { }

        protected ExcelWrapperException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    #endregion
}
