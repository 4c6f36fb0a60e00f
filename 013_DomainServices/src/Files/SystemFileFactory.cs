/*
 * Creates a system file linked to at least one system. The system list is checked before the base
 * factory checks the name and path.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using System.Linq;

namespace Domain.Services.Files
{
	public class SystemFileFactory : AbstractFileFactory, ISystemFileFactory
	{
		public SystemFile Create(string name, string path, IEnumerable<System> systems)
		{
			// Materialized once, so the emptiness check and the add see the same items and the
			// source is enumerated only once.
			var systemsToAdd = systems.ToList();
			ThrowIfNoSystems(systemsToAdd);

			SystemFile file = Create<SystemFile>(name, path);
			file.Systems.AddRangeUnique(systemsToAdd);
			return file;
		}

		private static void ThrowIfNoSystems(IEnumerable<System> systems)
		{
			if (systems == null || !systems.Any()) throw new ArgumentException("systems");
		}
	}
}
