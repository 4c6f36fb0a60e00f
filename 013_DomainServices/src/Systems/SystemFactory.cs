/*
 * Creates a System in memory from a base component occurrence, a name and a project id; it does
 * not persist it.
 */
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	public class SystemFactory : ISystemFactory
	{
		public System CreateSystemWithBaseComponent(Occurrence baseComponent, string newSystemName, string projectId)
		{
			return new System {SystemComponent = baseComponent, Name = newSystemName, ProjectId = projectId};
		}
	}
}
