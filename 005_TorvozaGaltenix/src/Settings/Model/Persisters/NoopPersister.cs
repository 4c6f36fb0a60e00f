/*
 * Accepts any row, writes nothing to the database and always returns true.
 */
namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class NoopPersister : IPersister
    {
        public bool Persist(SettingsRow row)
        {
            return true;
        }
    }
}
