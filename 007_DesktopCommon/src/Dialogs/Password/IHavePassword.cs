namespace Desktop.Common.Dialogs.Password
{
	using System.Security;

	/// <summary>
	/// This is an object that supports changing a user's password.
	/// </summary>
	public interface IHavePassword
	{
		/// <summary>
		/// Gets the old password of the user
		/// </summary>
		SecureString OldPassword { get; }

		/// <summary>
		/// Gets the new password of the user
		/// </summary>
		SecureString NewPassword { get; }

		/// <summary>
		/// Gets the new password (confirmation) of the user
		/// </summary>
		SecureString ConfirmNewPassword { get; }
	}
}
