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
		All = 3,

		// The names the callers in other parts give the same caches.
		EntityCache = NamedCache,
		PropertyMapperCache = PropertyMapper
	}
}
