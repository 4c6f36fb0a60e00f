/*
 * Contract for a project context: an open Npgsql connection, identifying strings, the current
 * user, and preference lookup by string key.
 */
using Npgsql;

namespace Torvoza.Galtenix.Classes {
	public interface IProject {
		NpgsqlConnection RawConnection { get; }

		string Number { get; }
		string FullProjectRegistryKey { get; }
		string DatabaseName { get; }
		string ServerName { get; }
		IUser CurrentUser { get; }
		string GetPreferenceValue(string key);
	}
}
