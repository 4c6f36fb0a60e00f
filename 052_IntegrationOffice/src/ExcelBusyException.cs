/*
 * Raised for a COMException when Excel is busy; it carries a localized message with the COM error
 * as its inner exception and can be serialized.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Frontend.Infrastructure;
using Integration.Word;
using Languages;

namespace Integration.Office
{
    [Serializable]
    class ExcelBusyException : ExcelWrapperException
    {
        public ExcelBusyException(COMException inner) : base(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), inner)
        {
        }

        protected ExcelBusyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
