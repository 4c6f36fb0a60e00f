namespace Desktop.Common
{
	/// <summary>
	/// The codes for specific Windows 'virtual keys'
	/// </summary>
	/// <seealso cref="http://msdn.microsoft.com/en-us/library/windows/desktop/dd375731(v=vs.85).aspx"/>
	public enum Win32KeyCodes
	{
		/// <summary>
		/// The DOWN ARROW key.
		/// </summary>
		VK_DOWN = 0x28,
		/// <summary>
		/// The TAB key.
		/// </summary>
		VK_TAB = 0x09,
		/// <summary>
		/// The LEFT ARROW key.
		/// </summary>
		VK_LEFT = 0x25,
		/// <summary>
		/// The RIGHT ARROW key.
		/// </summary>
		VK_RIGHT = 0x27,
		/// <summary>
		/// The UP ARROW key.
		/// </summary>
		VK_UP = 0x26
	}
}
