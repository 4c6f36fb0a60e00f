/*
 * Wraps a COMException in an ExcelWrapperException whose message is looked up by language key,
 * keeping the COM error as the inner exception.
 */
using System.Runtime.InteropServices;
using Integration.Excel.UI;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    [System.Serializable]
    class ExcelBusyException : ExcelWrapperException
    {
        public ExcelBusyException(COMException inner) : base(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), inner)
        {

        }

        /// <summary>
        /// Restores the exception from serialized data through the base constructor, which the
        /// Serializable attribute relies on.
        /// </summary>
        protected ExcelBusyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
