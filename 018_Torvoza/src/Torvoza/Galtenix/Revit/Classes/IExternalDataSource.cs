/*
 * Controls a transaction on an external data source: begin, roll back, commit with a bool outcome,
 * and regenerate.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public interface IExternalDataSource
    {
        void BeginTransaction(string name);
        void Rollback();
        bool Commit();
        void Regenerate();
    }
}
