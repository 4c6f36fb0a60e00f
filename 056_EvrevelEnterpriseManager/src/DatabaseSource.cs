/*
 * A Source that keeps a database configuration and returns a DatabaseConverter from
 * CreateConverter instead of the base Converter.
 */
using System;

namespace Evrevel.Enterprise.Manager
{
	internal class DatabaseSource : Source
	{
		private DatabaseConfiguration databaseConfiguration;

		public DatabaseConfiguration Configuration { get { return this.databaseConfiguration; } }
		
		internal DatabaseSource(string sourcePath, DatabaseConfiguration databaseConfiguration) : base(sourcePath)
		{
			this.databaseConfiguration = databaseConfiguration;
		}

		internal override Converter CreateConverter(Target target)
		{
			return new DatabaseConverter(this, target);
		}
	}
}
