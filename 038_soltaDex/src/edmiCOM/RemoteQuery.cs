namespace soltaDex.edmiCOM
{
	/// <summary>
	/// The RemoteQuery class is used to submit queries to a remote ED-Miner ModelSpace
	/// Remote queries are submitted to an ED-Miner Remote Server Agent and all remote
	/// queries within the remote ED-Miner ModelSpace are not subject to any individual
	/// user security filter or the Remote Agent's container access restriction.
	/// </summary>
	public class RemoteQuery : edmiCOMapi
	{
	}
}
