namespace Desktop.Common.Events
{
    using System;

	[Flags]
	public enum CacheClearEventType
	{
		/// <summary>
		/// Flag values, where All = NamedCache | PropertyMapper = 1 | 2 = 3.
		/// </summary>
		NamedCache = 1,
		PropertyMapper = 2,
		All = 3
	}
}
