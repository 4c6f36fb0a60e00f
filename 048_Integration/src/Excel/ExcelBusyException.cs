/*
 * Wraps a COMException in an ExcelWrapperException subtype whose message is the localized text for
 * LANG_ERROR_EXCEL_BUSY; the protected constructor supports deserialization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    [Serializable]
    internal class ExcelBusyException : ExcelWrapperException
    {
        public ExcelBusyException(COMException inner)
            : base(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), inner)
        {
        }

        protected ExcelBusyException(SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }
}
