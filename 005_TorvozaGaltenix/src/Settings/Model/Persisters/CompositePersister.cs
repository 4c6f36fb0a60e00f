/*
 * Chains two persisters for one row. The second runs even when the first fails, and the result is
 * true only when both return true.
 */
namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class CompositePersister : IPersister
    {
        private readonly IPersister first;
        private readonly IPersister second;

        public CompositePersister(IPersister first, IPersister second)
        {
            this.first = first;
            this.second = second;
        }

        public bool Persist(SettingsRow row)
        {
            bool firstResult = this.first.Persist(row);
            bool secondResult = this.second.Persist(row);

            return firstResult && secondResult;
        }
    }
}
