/*
 * Binds cSQLConnection to the current project's Connection, read again on each resolution.
 */
using Ninject.Modules;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Configuration
{
    public class DatabaseNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<cSQLConnection>().ToMethod(c => ProjectBase.CurrentInstance.Connection);
        }
    }
}
