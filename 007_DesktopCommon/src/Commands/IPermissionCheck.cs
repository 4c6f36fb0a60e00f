namespace Desktop.Common.Commands
{   
	/// <summary>
	/// Delegate class for Desktopcommand.Permissions
	/// </summary>
	public interface IPermissionCheck    
	{
		/// <summary>
		/// Read by the command to decide whether it is permitted.
		/// </summary>
		bool HasPermission { get; }
	} 

}
