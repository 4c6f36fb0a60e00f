namespace Evrevel.Enterprise.Manager
{
	/// <summary>
	/// The enum Result represents a result of conversion.
	/// </summary>
	public enum Result
	{
		/// <summary>
		/// Conversion is successful.
		/// </summary>
		Success,

		/// <summary>
		/// Conversion failed.
		/// </summary>
		Failure,
		
		/// <summary>
		/// License is invalid.
		/// </summary>
		InvalidLicense,

		/// <summary>
		/// Conversion is successful, but something went wrong (TriangleMesh to OMX conversion).
		/// </summary>
		SuccessWithExceptions,

		/// <summary>Same as Success.</summary>
		resOK = Success,

		/// <summary>Same as Success (the name the client's viewer file generation compares with).</summary>
		EVREVEL_RESULT_OK = Success
	}
}
