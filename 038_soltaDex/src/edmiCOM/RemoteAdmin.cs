namespace soltaDex.edmiCOM
{
	/// <summary>
	/// The ED-Miner Remote Administrator APIs
	/// </summary>
	public class RemoteAdmin : edmiCOMapi
	{
	}
}
