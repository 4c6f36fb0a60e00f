/*
 * Binds the SQL connection to the current project's connection and ISqlExecuter to SqlExecuter.
 */
using Ninject;
using Ninject.Modules;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

namespace Torvoza.Galtenix.Configuration
{
	public class DatabaseModule : NinjectModule
	{
		public override void Load()
		{
			// Resolves lazily, so each request gets the connection of whichever project is current
			// at that moment.
			Bind<cSQLConnection>().ToMethod(c => ProjectBase.CurrentInstance.Connection);
			Bind<ISqlExecuter>().To(typeof(SqlExecuter));
		}
	}
}
