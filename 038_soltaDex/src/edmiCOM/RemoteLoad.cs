namespace soltaDex.edmiCOM
{
	/// <summary>
	/// The RemoteLoad class is used to enable ED-Miner remote data loading
	/// Remote data loading permits a user to embed/link the edmiExec ED-Miner
	/// class into an application module to support application management of
	/// connections to remote (and/or on-site) ED-Miner ModelSpaces.  
	/// </summary>
	public class RemoteLoad : edmiCOMapi
	{
		/// <summary>
		/// Holds the connection ID; it is only stored and read here and never opened or closed.
		/// </summary>
		private long _Connection;

		/// <summary>
		/// Returns the Connection ID from connecting to an ED-Miner Remote Agent or Remote Load
		/// </summary>
		public long Connection
		{
			get
			{
				return _Connection;
			}
			set
			{
				_Connection = value;
			}
		}
	}
}
