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
		PropertyMapperCache = PropertyMapper,
		// What the readers reload from the named caches (settings, view filters, sites, rooms,
		// the toolbar's and the current view's data): cleared with them, and by the full clear
		// that a settings change publishes.
		SettingChanged = NamedCache,
		ViewFilters = NamedCache,
		CurrentView = NamedCache,
		Site = NamedCache,
		Room = NamedCache,
		Toolbar = NamedCache
	}
}
