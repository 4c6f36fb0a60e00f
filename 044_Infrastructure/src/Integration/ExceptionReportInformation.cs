using System;

namespace Infrastructure.Integration
{
    /// <summary>
    /// What an unhandled error report carries: the exception as caught, the unwrapped inner one,
    /// the messages to show, the user's comment and whether the program may go on afterwards.
    /// </summary>
    public class ExceptionReportInformation
    {
        public Exception OriginalException { get; set; }

        public Exception InnerException { get; set; }

        public string ExceptionMessage { get; set; }

        public string ExtraExceptionMessage { get; set; }

        public string Comment { get; set; }

        public bool AllowContinuation { get; set; }
    }
}
