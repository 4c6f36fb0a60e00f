/*
 * Plain data for a call result: process id, error text, success flag and whether the application
 * was running.
 */
using System.ServiceModel;
using Frontend.Infrastructure;

namespace Desktop.Common.Wcf
{
    public class ModelToDbCallResult
    {
        public int ProcessId { get; set; }
        public string ErrMsg { get; set; }
        public bool IsSuccessful { get; set; }
        public bool ApplicationNotRunning { get; set; }
        /// <summary>
        /// A failure counts as an invalid URI only while the application was running; if it was not
        /// running, this gives false.
        /// </summary>
        public bool ApplicationReportedInvalidUri => !ApplicationNotRunning && !IsSuccessful;
    }
}
