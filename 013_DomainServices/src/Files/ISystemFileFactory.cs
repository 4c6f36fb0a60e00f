/*
 * Creates a system file from a name, a temporary path and the linked systems.
 */
using System.Collections.Generic;

namespace Domain.Services.Files
{
	public interface ISystemFileFactory
	{
		SystemFile Create(string name, string path, IEnumerable<System> systems);
	}
}
