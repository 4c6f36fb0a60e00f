/*
 * Defines a serializable exception for failures in the Excel wrapper, which can wrap an inner
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace Integration.Excel
{
    [Serializable]
    public class ExcelWrapperException : Exception
    {
        public ExcelWrapperException(string message)
            : base(message)
        {
        }

        public ExcelWrapperException(string message, Exception ex)
            : base(message, ex)
        {
        }

        /// <summary>
        /// The [Serializable] pattern needs this constructor to rebuild the exception from
        /// serialized data.
        /// </summary>
        protected ExcelWrapperException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
