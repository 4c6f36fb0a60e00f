namespace Desktop.Common.Events
{
	/// <summary>
	/// Values are explicit because they may be stored or compared as numbers, and NONE = 0 is the
	/// default.
	/// </summary>
	public enum LogType
	{
		/// <summary>
		/// When doing a filter for the editing users
		/// </summary>
		ENUM_LOG_VIEW_TYPE_NONE = 0,
		/// <summary>
		/// View is focusing on the Project-Star chart
		/// </summary>
		ENUM_LOG_VIEW_TYPE_ARTICLE = 1,
		/// <summary>
		/// View is focusing on the Project-Standard
		/// </summary>
		ENUM_LOG_VIEW_TYPE_STANDARD_ROOM = 2,
		/// <summary>
		/// View is focusing on the Project-Rooms
		/// </summary>
		ENUM_LOG_VIEW_TYPE_ROOM = 3,
	}
}
