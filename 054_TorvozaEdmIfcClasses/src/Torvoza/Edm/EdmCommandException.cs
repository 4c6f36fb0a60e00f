/*
 * Carries the server's error code beside its text. Message reads "text (code)", e.g. text Not
 * found with code 5 gives "Not found (5)".
 */
using System;

namespace Torvoza.Edm
{
    public class EdmCommandException : ApplicationException
    {
        public EdmCommandException(string message, int code)
            : base(message)
        {
            Code = code;
        }

        public int Code { get; private set; }

        public override string Message
        {
            get
            {
                return String.Format("{1} ({0})", Code, base.Message);
            }
        }
    }
}
