/*
 * Runs a query on the server through the native edmi calls and wraps the native result handle in a
 * QueryResult, which is also kept in MRst. A cached query handle is reused when it still belongs
 * to the current server connection. The error code read from the connection context after the call
 * goes both to MMErrno and to the result.
 */
using System;

namespace soltaDex.edmiCOM
{
    public partial class edmiCOMapi
    {
        /// <summary>
        /// Runs QueryFunction of QuerySchema on the current repository and model with the arguments
        /// set by SetQueryArgument(String) and returns its result; the error is in GetLastError.
        /// </summary>
        public QueryResult ExecuteQuery(string QuerySchema, string QueryFunction, string Attributes = "", long lIndex = 0L, string Configuration = "", long lHits = 0L, long lOptions = 0L)
        {
            // Cleared first, so an early return leaves no result from an earlier query in MRst.
            this.MRst = null;
            if (this.MServerObj == null || this.MServerObj.Connected == false)
            {
                this.MMErrno = 19005;
                edmiContext.LastErrorText = "No server context has been established. Initialise function must be called first";
                return null;
            }
            // The cached query handle is rebuilt when there is none, or when the server reports it
            // was made for a different connection handle than the current one.
            if (this.MQryPtr == null || edmiGetQueryServerContext(this.MQryPtr.Handle) != this.MServerObj.ServerConnection.Handle)
            {
                this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
            }
            // Per-call values override the instance defaults only when given: lOptions of 0 or
            // below falls back to MOptions, and an empty Configuration falls back to
            // MConfiguration.
            long options = lOptions > 0L ? lOptions : this.MOptions;
            string configName = string.IsNullOrEmpty(Configuration) ? this.MConfiguration : Configuration;
            // Convert.ToInt32 throws OverflowException for options outside the int range.
            this.MRstPtr = this.MServerObj.NewNativeResultHandle(edmiExecuteQuery(this.MQryPtr.Handle, this.MRepository, this.MModel, QuerySchema, QueryFunction, Attributes, "", this.MSourceEncoding, this.MTargetEncoding, configName, this.MFilename, this.MHeaderModelRepositoryName, this.MHeaderModelName, this.MLogFileName, "", Convert.ToInt32(options), 0, 0, 0));
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            this.MRst = new QueryResult(this, this.MRstPtr);
            this.MRst.MErrno = this.MMErrno;
            return (QueryResult)this.MRst;
        }
    }
}
