namespace soltaDex.edmiCOM
{
	/// <summary>
	/// The error codes of a remote or local query (edmiCOMapi.GetLastError) that 005's EDMConnectionManager
	/// tests for: no error, a model server model not opened for writing (the user then gets check-out
	/// rights), and a local database that must be repaired (it is deleted and created again). The values
	/// are the server's codes of edmiContext.edmiError.
	/// </summary>
	public enum RemoteError : long
	{
		NO_ERROR = edmiContext.edmiError.sdaiENOERROR,
		EVM_NOT_IN_WRITE_MODE = edmiContext.edmiError.edmiE_NOTWRITEOPEN,
		LIBERR_DB_CORRUPTION = edmiContext.edmiError.edmiE_DB_REPAIR
	}
}
