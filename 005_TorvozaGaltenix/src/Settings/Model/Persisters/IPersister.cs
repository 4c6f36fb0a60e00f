/*
 * Contract for writing one settings row to the database, returning whether it succeeded.
 */
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public interface IPersister
    {
        bool Persist(SettingsRow row);
    }
}
