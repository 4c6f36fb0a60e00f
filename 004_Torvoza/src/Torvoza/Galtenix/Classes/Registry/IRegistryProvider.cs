/*
 * Reads and writes string and integer registry values, clears values, and lists the entries under
 * a key path.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Registry
{
	public interface IRegistryProvider
	{
		string ReadString(Registry.IKey key);
		int ReadInt(Registry.IKey key);
		int ReadInt(Registry.IKey key, int defaultValue);
		void WriteString(Registry.IKey key, string value);
		void ClearValue(Registry.IKey galtenixKey);
		IEnumerable<RegistryEntry> GetKeyValueNames(RegistryKeyPath key);
	}
}
