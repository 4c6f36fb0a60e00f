/*
 * Copies a system with the database function copy_system, reads the new id from the copy_system
 * column and loads that system with its SystemComponent included. A failed query or empty result
 * gives null instead of a system.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	public class CopySystemService
	{
		private readonly ISqlExecuter executer;
		private readonly IProject project;

		public CopySystemService(ISqlExecuter executer, IProject project)
		{
			this.executer = executer;
			this.project = project;
		}

		public Domain.System CopySystem(Domain.System originalSystem)
		{
			var sqlEnumerableResult = executer	.Query("SELECT * FROM copy_system(:system_id);")
												.Arg("system_id", originalSystem.Id)
												.ExecuteQuery();

			if (!sqlEnumerableResult.Success || sqlEnumerableResult.EOF)
			{
				return null;
			}

			var newSystemId = sqlEnumerableResult.FieldGetIntByName("copy_system");

			return new SystemMapperBuilder(new SystemMapper(), executer, project)
				.Including(x => x.SystemComponent)
				.GetItem(newSystemId);
		}
	}
}
